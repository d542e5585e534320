/*
 * Passes a scene name from UI to ScenesController for asynchronous loading.
 */
using UnityEngine;
namespace Solitaire
{   
    public class LoaderController : MonoBehaviour
    {
        public void LoadScene(string name)
        {  
            ScenesController.LoadSceneAsync(name);
        }
    }
}

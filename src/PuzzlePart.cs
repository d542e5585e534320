/*
 * Makes a puzzle piece that the mouse can drag, which locks in place once dropped near its
 * starting spot. Awake records the start position as home. OnMouseDown records the grab offset,
 * Update moves the piece with the cursor while the button is held, and OnMouseUp clamps the piece
 * to the screen and snaps it home if it is within 15 units. MoveForTime animates the piece to a
 * given position over a set time and blocks pick-up until the move ends.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Solitaire
{
    public class PuzzlePart : MonoBehaviour
    {
        [SerializeField] private GameObject mainImageObject;
        [SerializeField] private GameObject lightGameObject;
        [Space]
        [SerializeField] private Image mainImage;
        [SerializeField] private Image lightImage;
        /// <summary>
        /// When false, OnMouseDown ignores clicks; MoveToForTime clears it for the length of a
        /// move.
        /// </summary>
        [SerializeField] private bool isAvailable = true;
        [Space]
        [SerializeField] private Vector2 basePosition;
        [SerializeField] private Vector2 offsetPosition;
        [Space]
        [SerializeField] private bool isMove;
        [Space]
        [HideInInspector] private bool isReady;

        public GameObject MainImageObject { get => mainImageObject; set => mainImageObject = value; }
        public GameObject LightGameObject { get => lightGameObject; set => lightGameObject = value; }
        public Image MainImage { get => mainImage; set => mainImage = value; }
        public Image LightImage { get => lightImage; set => lightImage = value; }
        public Vector2 BasePosition { get => basePosition; set => basePosition = value; }
        public Vector2 OffsetPosition { get => offsetPosition; set => offsetPosition = value; }
        public bool IsMove { get => isMove; set => isMove = value; }
        public bool IsAvailable { get => isAvailable; set => isAvailable = value; }
        public bool IsReady { get => isReady; set => isReady = value; }

        private void Awake()
        {
            BasePosition = transform.localPosition;
        }
        private void OnMouseDown()
        {
            if (!IsReady && IsAvailable && !Game.Instance.AnyWindowActive)
            {
                // Keeps the grab point under the cursor instead of jumping the piece's centre to
                // it.
                OffsetPosition = transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
                IsMove = true;

                LightGameObject.SetActive(true);
                AudioController.Instance.PlaySound(AudioKey.Click2);

                // Becoming the last sibling draws the dragged piece on top of the others.
                transform.SetAsLastSibling();
            }
        }
        private void OnMouseUp()
        {
            IsMove = false;
            LightGameObject.SetActive(false);

            NormolizaPosition();

            // Snaps if both axes are within 15 units of home. With home (100, 50), a drop at (110,
            // 40) snaps, while (120, 50) does not.
            if (Mathf.Abs(transform.localPosition.x - BasePosition.x) <= 15 && Mathf.Abs(transform.localPosition.y - BasePosition.y) <= 15)
            {
                IsReady = true;
                transform.localPosition = BasePosition;
                // Moving to first sibling sends the placed piece behind the loose ones.
                transform.SetAsFirstSibling();
                // Disabling the collider stops all further mouse events on a placed piece.
                GetComponent<PolygonCollider2D>().enabled = false;
                MainImage.color = Color.gray;
                AudioController.Instance.PlaySound(AudioKey.Click3);
            }
        }
        private void Update()
        {
            // Follows the cursor only while the left button is held, the piece is not placed and
            // no window is open.
            if (IsMove && Input.GetMouseButton(0) && !IsReady && !Game.Instance.AnyWindowActive)                
            {        
                Vector2 mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);   
                Vector2 targetPosition = Camera.main.ScreenToWorldPoint(mousePosition);  
                // The sum is a Vector2, so assigning it to position sets world z to 0.
                transform.position = targetPosition + OffsetPosition;
            }
        }
        public void NormolizaPosition()
        {
            // Screen.width / 2 is integer division. At a width of 1366 the limit is 683, so a
            // local x of 900 becomes 683 and -900 becomes -683.
            if (Mathf.Abs(transform.localPosition.x) > Screen.width / 2)
            {
                transform.localPosition = new Vector3(Screen.width / 2 * System.Math.Sign(transform.localPosition.x), transform.localPosition.y, transform.localPosition.z);
            }

            if (Mathf.Abs(transform.localPosition.y) > Screen.height / 2)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, Screen.height / 2 * System.Math.Sign(transform.localPosition.y), transform.localPosition.z);
            }
        }

        public void MoveToBasePosition()
        {
            if (!IsReady)
            {
                StopCoroutine("MoveTo");
                StopCoroutine("MoveToForTime");
            }
        }
        public void MoveForTime(Vector3 position, float time, bool force = false, UnityAction finishMoveAction = null)
        {
            StopCoroutine("MoveTo");
            // Cancels any move already running before the new one starts.
            StopAllCoroutines();
            // Adopts the target z first, so the Lerp below starts from that depth.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, position.z);
            StartCoroutine(MoveToForTime(position, time, force, finishMoveAction));
        }  
        private System.Collections.IEnumerator MoveToForTime(Vector3 position, float time, bool force = false, UnityAction finishMoveAction = null)
        {
            IsAvailable = false;
            Vector3 tempBasePosition = transform.localPosition;
            Vector3 tempTargetPosition = new Vector3(position.x, position.y, position.z);
            float currentMoveTime = 0.0f;
            while (transform.localPosition != tempTargetPosition)
            {
                // The Lerp factor clamps at 1, so the piece lands exactly on the target once time
                // has passed and the loop ends. With time 0.5, it is halfway after 0.25 s.
                transform.localPosition = Vector3.Lerp(tempBasePosition, tempTargetPosition, currentMoveTime / time);
                currentMoveTime += Time.deltaTime;
                yield return null;
            }
            IsAvailable = true;
            // Runs the optional callback only after the piece has arrived and can be picked up
            // again.
            finishMoveAction?.Invoke();
        }
    }
}

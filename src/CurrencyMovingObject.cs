/*
 * Animates a currency icon toward a target. MoveTo resets the scale, plays a coin or resource
 * sound depending on the currency type, cancels any running move and starts a coroutine. The
 * coroutine interpolates position, scale and sprite size, then runs the callback and deactivates
 * the object. IsMove and MainSpriteRenderer come from MovingObject.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Solitaire
{
    public class CurrencyMovingObject : MovingObject
    {
        [Space]
        [SerializeField] private Currency currentCurrency;

        public Currency CurrentCurrency
        {
            get { return currentCurrency; }
            set { currentCurrency = value; }
        }

        public void MoveTo(Vector3 targetPosition, float time, Vector3 finishScale, Vector2 finishSize, UnityAction finishMoveAction)
        {
            transform.localScale = Vector3.one;

            if(CurrentCurrency.Type == CurrencyTypes.Coins)
            {
                AudioController.Instance.PlaySound(AudioKey.CoinMove);
            }
            else
            {
                AudioController.Instance.PlaySound(AudioKey.ResourceMove);
            }

            // Stopping first means a repeated call restarts from the current position, rather than
            // two moves running at once.
            StopAllCoroutines();
            StartCoroutine(MoveToTarge(targetPosition, time, finishScale, finishSize, finishMoveAction));
        }

        private IEnumerator MoveToTarge(Vector3 targetPosition, float time, Vector3 finishScale, Vector2 finishSize, UnityAction finishMoveAction)
        {
            IsMove = true;
            Vector3 tempBasePosition = transform.localPosition;
            Vector3 tempBaseScale = transform.localScale;
            Vector2 tempBaseSize = MainSpriteRenderer.size;
            float currentMoveTime = 0;

            // This pause is not counted in currentMoveTime, so the visible move still takes the
            // full time.
            yield return new WaitForSeconds(0.15f);

            // Lerp clamps its fraction to 1, so once the elapsed time reaches time the position
            // equals the target and the loop ends; with time 0.5 the icon is halfway after 0.25 s.
            // The first frame uses fraction 0, and a target equal to the start skips the loop.
            while(transform.localPosition != targetPosition)
            {
                transform.localPosition = Vector3.Lerp(tempBasePosition, targetPosition, currentMoveTime / time);
                transform.localScale = Vector3.Lerp(tempBaseScale, finishScale, currentMoveTime / time);
                MainSpriteRenderer.size = Vector2.Lerp(tempBaseSize, finishSize, currentMoveTime / time);

                currentMoveTime += Time.deltaTime;
                yield return null;
            }

            IsMove = false;

            // The callback runs while the object is still active, before it is deactivated.
            finishMoveAction?.Invoke();
            gameObject.SetActive(false);
        }
    }
}

/*
 * Fills the flask: the bubbles appear, the percentage label counts up frame by frame over
 * animationTime, and then the bubbles disappear and OnAnimationFinished is raised. Reset stops a
 * running fill, so the finished event is not raised for it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace PixelRun.UI
{
    public class Flask : MonoBehaviour
    {
        [SerializeField]
        private Animator _bubblesAnimator = null;

        [SerializeField]
        private Text _label = null;

        private Coroutine _routine;

        public Action OnAnimationFinished;

        private void ShowBubbles()
        {
            _bubblesAnimator.SetTrigger("Appear");
        }

        private void HideBubbles()
        {
            _bubblesAnimator.SetTrigger("Dissappear");
        }

        public void SetProgress(float progress, float animationTime)
        {
            _routine = StartCoroutine(SetProgressRoutine(progress, animationTime));
        }

        private IEnumerator SetProgressRoutine(float progress, float animationTime)
        {
            AudioManager.Instance.PlaySfx("MountBubbles");

            ShowBubbles();

            var timer = 0f;
            while (timer < animationTime)
            {
                // Example: progress 0.8, animationTime 2 and timer 1 show 40%.
                _label.text = string.Format("{0:0}%", timer / animationTime * progress * 100);

                timer += Time.deltaTime;

                yield return null;
            }

            // The loop exits on the frame after the timer passes animationTime, so the exact final
            // value is written here.
            _label.text = string.Format("{0:0}%", progress * 100);

            HideBubbles();

            if (OnAnimationFinished != null)
            {
                OnAnimationFinished();
            }
        }
        
        public void Reset()
        {
            if(_routine != null)
            {
                StopCoroutine(_routine);
                _routine = null;
            }
            
            HideBubbles();

            _label.text = string.Empty;
        }
    }
}

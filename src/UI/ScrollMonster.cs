/*
 * Wraps the Animator triggers for the scroll monster and plays a sound with Appear and Point.
 * OnAppearAnimationFinished passes the end of the appear animation on to OnAppearFinished.
 */
using System;
using UnityEngine;

namespace PixelRun.UI
{
    [RequireComponent(typeof(Animator))]
    public class ScrollMonster : MonoBehaviour
    {
        private Animator _animator;

        public Action OnAppearFinished;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        private void OnAppearAnimationFinished()
        {
            if(OnAppearFinished != null)
            {
                OnAppearFinished();
            }
        }

        public void Idle()
        {
            _animator.SetTrigger("Idle");
        }

        public void Appear()
        {
            AudioManager.Instance.PlaySfx("ScrollMonsterAppear");
            _animator.SetTrigger("Appear");
        }
        
        public void Point()
        {
            AudioManager.Instance.PlaySfx("ScrollMonsterPoint");
            _animator.SetTrigger("Point");
        }
    }
}

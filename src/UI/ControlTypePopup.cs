/*
 * Shows the chosen control type as an icon and a localized label, then closes itself after
 * _dismissDelay or when clicked. OnClose is invoked on either path. Stopping the timer on click
 * keeps the close and the callback from running twice.
 */
using I2.Loc;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace PixelRun.UI
{
    public class ControlTypePopup : Window
    {
        [SerializeField]
        private Text _label = null;

        [SerializeField]
        private Image _icon = null;
        
        /// <summary>
        /// The setter indexes _icons by the enum's int value, so the array order must follow
        /// ControlType. The label's localization key is the enum member's name.
        /// </summary>
        private ControlType _controlType;
        [SerializeField]
        private Sprite[] _icons = null;

        [SerializeField]
        private float _dismissDelay = 0;

        private Coroutine _delayCoroutine;

        public Action OnClose;

        public ControlType ControlType
        {
            get
            {
                return _controlType;
            }
            set
            {
                _controlType = value;

                _icon.sprite = _icons[(int)_controlType];
                _label.text = ScriptLocalization.Get(value.ToString());
            }
        }

        public override void Open()
        {
            base.Open();

            _delayCoroutine = StartCoroutine(CloseWindowWithDelay());
        }

        public override void Close()
        {
            base.Close();
        }

        private IEnumerator CloseWindowWithDelay()
        {
            yield return new WaitForSeconds(_dismissDelay);

            // CloseActiveWindow closes whichever window is active at that moment, which is assumed
            // to be this popup.
            UIManager.Instance.CloseActiveWindow();

            if(OnClose != null)
            {
                OnClose();
            }
        }

        public void OnClick()
        {
            if(_delayCoroutine != null)
            {
                StopCoroutine(_delayCoroutine);
                _delayCoroutine = null;
            }

            UIManager.Instance.CloseActiveWindow();

            if (OnClose != null)
            {
                OnClose();
            }
        }
    }
}

/*
 * Share button with four visual states set through State. Each state switches the button, the
 * disabler, the off icon and the icon/reward pair, while Active also starts a loop that makes the
 * icon and the reward alternate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace PixelRun.UI
{
    public class VideoShareButton : MonoBehaviour
    {
        /// <summary>
        /// Active can be shared. InActive hides the whole object. Shared is disabled after a share.
        /// TurnedOff stays clickable but shows the off icon.
        /// </summary>
        public enum ShareState
        {
            Active = 0,
            InActive = 1,
            Shared = 2,
            TurnedOff = 3
        }

        [SerializeField]
        private Button _button = null;
        [SerializeField]
        private GameObject _disabler = null;
        [SerializeField]
        private GameObject _offIcon = null;
        [SerializeField]
        private Text _valueLabel = null;
        [SerializeField]
        private GameObject _icon = null;
        [SerializeField]
        private GameObject _reward = null;
        [SerializeField]
        private float _animationInterval = 0;
        
        private ShareState _state;

        public ShareState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;

                switch (_state)
                {
                    case ShareState.Active:
                        gameObject.SetActive(true);
                        _button.interactable = true;
                        _disabler.SetActive(false);
                        _offIcon.SetActive(false);
                        _icon.SetActive(true);
                        _reward.SetActive(false);
                        // Started by name so the StopCoroutine calls in Shared and TurnedOff can stop
                        // it by the same name.
                        StartCoroutine("RewardAnimation");
                        break;
                    // Only the object is hidden. The child objects keep whatever state they had
                    // before.
                    case ShareState.InActive:
                        gameObject.SetActive(false);
                        break;
                    // Does not touch the object's active flag, and the button is no longer
                    // interactable.
                    case ShareState.Shared:
                        StopCoroutine("RewardAnimation");
                        _button.interactable = false;
                        _disabler.SetActive(true);
                        _icon.SetActive(true);
                        _reward.SetActive(false);
                        _offIcon.SetActive(false);
                        break;
                    case ShareState.TurnedOff:
                        StopCoroutine("RewardAnimation");
                        gameObject.SetActive(true);
                        _button.interactable = true;
                        _disabler.SetActive(true);
                        _icon.SetActive(false);
                        _reward.SetActive(false);
                        _offIcon.SetActive(true);
                        break;
                    default:
                        break;
                }
            }
        }

        public string Value
        {
            get
            {
                return _valueLabel.text;
            }
            set
            {
                _valueLabel.text = value;
            }
        }

        /// <summary>
        /// Example: with an interval of 0.5, the first pass swaps at once, so the reward shows from
        /// 0 to 0.5 seconds and the icon from 0.5 to 1 second, and so on.
        /// </summary>
        private IEnumerator RewardAnimation()
        {
            while (true)
            {
                _icon.SetActive(!_icon.activeSelf);
                _reward.SetActive(!_reward.activeSelf);

                yield return new WaitForSeconds(_animationInterval);
            }
        }
    }
}

/*
 * A ProgressBar that also shows a character icon and a world icon, with both properties reading
 * and writing the Image sprites directly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PixelRun.UI
{
    public class StepsProgressBar : ProgressBar
    {
        [SerializeField]
        private Image _characterIcon = null;
        [SerializeField]
        private Image _worldIcon = null;

        public Sprite CharacterIcon
        {
            get
            {
                return _characterIcon.sprite;
            }

            set
            {
                _characterIcon.sprite = value;
            }
        }

        public Sprite WorldIcon
        {
            get
            {
                return _worldIcon.sprite;
            }

            set
            {
                _worldIcon.sprite = value;
            }
        }
	}
}

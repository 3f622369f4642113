/*
 * Renders a non-negative integer as a row of digit Images taken from the children of one
 * Transform. It swaps in sprites from a digit-to-sprite dictionary and repositions the Images for
 * left, center or right alignment. The constructor collects the Images and a default spacing.
 * UpdateValue then fills the Images, with the least significant digit in child 0, lays them out,
 * and can place one extra Image beside child 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace BelriLix
{
    public class DigitalTool
    {
        public int showValue;
        public List<Image> _Digits;
        public Image _AnOther;
        public bool _IsShowAll;
        public Vector3 _Interval;
        public Vector3 _IntervalOther;
        public Dictionary<int, Sprite> _DigitsSpriteDic;
        public AlignmentType _AlignmentType;

        private int _DigitsLength;
        private int displayCount;
        private int _ExcessiveDigits;
        private int _ValueOperational;
        private int _DigitsImageCount;

        public DigitalTool(Transform tran, Dictionary<int, Sprite> spriteDic)
        {
            // Child order fixes digit order: child 0 shows the units digit, child 1 the tens, and
            // so on. At least one child must exist, because the spacing below reads _Digits[0].
            int tranSilegsCount = tran.childCount;

            _Digits = new List<Image>();

            for (int i = 0; i < tranSilegsCount; i++)
            {
                Image imageTran = tran.GetChild(i).GetComponent<Image>();
                _Digits.Add(imageTran);
            }

            _DigitsSpriteDic = spriteDic;

            _IsShowAll = false;
            if (_Interval == Vector3.zero)
            {
                _Interval = new Vector3(_Digits[0].rectTransform.sizeDelta.x, 0, 0);
            }

            if (_AnOther != null)
            {
                _IntervalOther = new Vector3(_AnOther.rectTransform.sizeDelta.x, 0, 0);
            }
        }

        public void UpdateValue(int value)
        {
            if (value < 0)
                return;

            _ValueOperational = value;
            // A value of 307 has 3 digits and 0 has 1, so at least one Image is shown; a value
            // with more digits than there are Images returns below and leaves the display
            // unchanged.
            _DigitsLength = value.ToString().Length;
            _DigitsImageCount = _Digits.Count;

            if (_DigitsLength > _DigitsImageCount)
            {
                return;
            }

            for (int i = 0; i < _DigitsImageCount; i++)
            {
                if (i < _DigitsLength)
                {
                    // Peels digits from the right: for 307 the loop writes 7, 0 and 3 into images
                    // 0 to 2. The dictionary needs keys 0 to 9.
                    _ExcessiveDigits = _ValueOperational % 10;
                    _Digits[i].enabled = true;
                    _Digits[i].sprite = _DigitsSpriteDic[_ExcessiveDigits];
                    _ValueOperational = _ValueOperational / 10;
                }
                else
                {
                    if (_IsShowAll)
                    {
                        _Digits[i].enabled = true;
                        _Digits[i].sprite = _DigitsSpriteDic[0];
                    }
                    else
                    {
                        _Digits[i].enabled = false;
                    }
                }
            }

            // With _IsShowAll every Image is laid out; otherwise only the real digits are.
            displayCount = _IsShowAll ? _DigitsImageCount : _DigitsLength;

            switch (_AlignmentType)
            {
                case AlignmentType.Left:
                    // Left: the highest shown Image sits at the origin and each lower one is one
                    // _Interval further right, so 3 digits put child 2 at 0, child 1 at +w and
                    // child 0 at +2w.
                    _Digits[displayCount - 1].transform.localPosition = Vector3.zero;
                    for (int i = displayCount - 1; i > 0; i--)
                    {
                        _Digits[i - 1].transform.localPosition = _Digits[i].transform.localPosition + _Interval;
                    }
                    break;

                case AlignmentType.Center:

                    // Center: 3 digits give +w, 0 and -w; 4 digits give +1.5w, +0.5w, -0.5w and
                    // -1.5w, so the row is centered on 0.
                    _Digits[0].transform.localPosition = _Interval *((displayCount % 2 == 0? -0.5f:0) + displayCount / 2);
                    for (int i = 0; i < displayCount - 1; i++)
                    {
                        _Digits[i + 1].transform.localPosition = _Digits[i].transform.localPosition - _Interval;
                    }

                    break;

                case AlignmentType.Right:

                    // Right: the units digit is pinned at the origin and higher digits extend to
                    // the left.
                    _Digits[0].transform.localPosition = Vector3.zero;
                    for (int i = 0; i < displayCount - 1; i++)
                    {
                        _Digits[i + 1].transform.localPosition = _Digits[i].transform.localPosition - _Interval;
                    }
                    break;
            }

            if (_AnOther != null)
            {
                // The extra Image sits _IntervalOther past the units digit, whatever the
                // alignment.
                _AnOther.transform.localPosition = _Digits[0].transform.localPosition + _IntervalOther;
            }
        }
    }
}

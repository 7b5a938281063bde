/*
 * Builds numeric displays out of child objects whose names contain "number_". Each such object's
 * children are digit sprites named by an integer place index, with 0 as the ones digit. Awake
 * walks the hierarchy once and caches one NumberInfo per display in f_numberInfos. Callers then
 * address a display by its object name to change its value, alignment or fixed-digit mode. Each
 * setter stores the change and calls UpdateNumberSprite, which writes every digit into its sprite,
 * hides leading zeros unless digits are fixed, and repositions the shown digits for the chosen
 * alignment.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AlviZa
{
    public class NumberUISprite : MonoBehaviour
    {
        public enum AlignmentType
        {
            Left = 0,
            Center = 1,
            Right = 2,
            Default = 3,
        }

        /// <summary>
        /// One digit slot of a display; index comes from the child's name and gives its decimal
        /// place.
        /// </summary>
        protected class UISpriteInfo
        {
            public int index;
            public UISprite uiSprite;
            public GameObject gameObject;
        }

        /// <summary>
        /// Per-display state. leftPoint and rightPoint are the scene x positions of the
        /// highest-place and ones-place sprites, and volumeMax is the largest value the digit count
        /// can show.
        /// </summary>
        protected class NumberInfo
        {
            public GameObject numberObject = null;
            public long volume = 0;
            public long volumeMax = 0;
            public float leftPoint = 0f;
            public float rightPoint = 0f;
            public float width = 0f;
            public float totalWidth = 0f;
            public bool numberDigitFixed = false;
            public List<UISpriteInfo> uiSpriteInfos = new List<UISpriteInfo>();
            public AlignmentType alignmentType = AlignmentType.Right;
        }

        /// <summary>
        /// Searched by exact object name in GetNumberInfo; List.Find returns the first match.
        /// </summary>
        private List<NumberInfo> f_numberInfos = new List<NumberInfo>();

        //======================================================================
        public void Awake()
        {
            // The scan must run before any setter, or every lookup returns null and the setters do
            // nothing.
            SetSprite();
        }

        //======================================================================
        public void Start()
        {
        }

        //======================================================================
        public void SetSprite()
        {
            UpdateChildObject(gameObject);
        }

        //======================================================================
        public void UpdateChildObject(GameObject gameObject)
        {
            foreach (Transform childTransform in gameObject.transform)
            {
                GameObject childObject = childTransform.gameObject;

                childObject.layer = SystemWork.RENDER_TARGET_2D;

                // Substring match, so "number_" anywhere in the name qualifies, not only as a
                // prefix.
                if (childObject.name.IndexOf("number_") >= 0)
                {
                    NumberInfo numberInfo = new NumberInfo();
                    float width = 0f;
                    UISpriteInfo uiSpriteInfo = null;

                    numberInfo.numberObject = childObject;
                    numberInfo.volume = 0L;
                    numberInfo.alignmentType = AlignmentType.Right;

                    foreach (Transform child in childTransform)
                    {
                        uiSpriteInfo = new UISpriteInfo();
                        uiSpriteInfo.gameObject = child.gameObject;
                        // Only the last child's scale survives the loop, so all digits are taken
                        // to share one width.
                        width = uiSpriteInfo.gameObject.transform.localScale.x;
                        uiSpriteInfo.uiSprite = child.gameObject.GetComponent<UISprite>();
                        // int.Parse throws FormatException if a digit child's name is not an
                        // integer.
                        uiSpriteInfo.index = int.Parse(child.gameObject.name);
                        numberInfo.uiSpriteInfos.Add(uiSpriteInfo);
                        // At first only the ones digit is visible.
                        uiSpriteInfo.gameObject.SetActive(uiSpriteInfo.index == 0);
                    }

                    // Ascending sort makes list position i equal to the 10^i place, which
                    // UpdateNumberSprite relies on.
                    numberInfo.uiSpriteInfos.Sort((UISpriteInfo a, UISpriteInfo b) =>
                    {
                        return a.index - b.index;
                    });
                    // For example, three digit sprites give 10^3 - 1 = 999.
                    numberInfo.volumeMax = ((long)Mathf.Pow(10f, numberInfo.uiSpriteInfos.Count) - 1L);
                    // Reading the last and first entries means a "number_" object with no children
                    // throws here.
                    numberInfo.leftPoint = numberInfo.uiSpriteInfos[numberInfo.uiSpriteInfos.Count - 1].gameObject.transform.localPosition.x;
                    numberInfo.rightPoint = numberInfo.uiSpriteInfos[0].gameObject.transform.localPosition.x;
                    numberInfo.totalWidth = numberInfo.uiSpriteInfos.Count * width;
                    numberInfo.width = width;
                    numberInfo.numberDigitFixed = false;

                    f_numberInfos.Add(numberInfo);

                    // Shows 0 right-aligned, placing the ones digit at rightPoint.
                    SetNumberVolume(childObject.name, 0);
                }

                UpdateChildObject(childObject);
            }
        }

        //======================================================================
        protected NumberInfo GetNumberInfo(string numberName)
        {
            // Exact name equality, unlike the substring test used when scanning.
            return f_numberInfos.Find((NumberInfo c) =>
            {
                return c.numberObject.name == numberName;
            });
        }

        //======================================================================
        public void SetNumberValue(string numberName, int volume, AlignmentType alignmentType = AlignmentType.Right, bool numberDigitFixed = false)
        {
            SetNumberValue(numberName, (long)volume, alignmentType, numberDigitFixed);
        }

        //======================================================================
        public void SetNumberValue(string numberName, long volume, AlignmentType alignmentType = AlignmentType.Right, bool numberDigitFixed = false)
        {
            NumberInfo numberInfo = GetNumberInfo(numberName);

            if (numberInfo != null)
            {
                // Negative values become 0, and overflow is capped: with three digits, 1234 shows
                // as 999.
                numberInfo.volume = Utility.Clamp(volume, 0L, numberInfo.volumeMax);
                numberInfo.alignmentType = alignmentType;
                numberInfo.numberDigitFixed = numberDigitFixed;
                UpdateNumberSprite(numberName, numberInfo);
            }
        }

        //======================================================================
        public void SetNumberVolume(string numberName, int volume)
        {
            SetNumberVolume(numberName, (long)volume);
        }

        //======================================================================
        public void SetNumberVolume(string numberName, long volume)
        {
            // Changes only the value and keeps the stored alignment and fixed-digit flag, whereas
            // SetNumberValue overwrites all three.
            NumberInfo numberInfo = GetNumberInfo(numberName);

            if (numberInfo != null)
            {
                numberInfo.volume = Utility.Clamp(volume, 0L, numberInfo.volumeMax);
                UpdateNumberSprite(numberName, numberInfo);
            }
        }

        //======================================================================
        public void SetNumberAlignment(string numberName, AlignmentType alignmentType)
        {
            NumberInfo numberInfo = GetNumberInfo(numberName);

            if (numberInfo != null)
            {
                numberInfo.alignmentType = alignmentType;
                UpdateNumberSprite(numberName, numberInfo);
            }
        }

        //======================================================================
        public void SetNumberDigitFixed(string numberName, bool numberDigitFixed)
        {
            NumberInfo numberInfo = GetNumberInfo(numberName);

            if (numberInfo != null)
            {
                numberInfo.numberDigitFixed = numberDigitFixed;
                UpdateNumberSprite(numberName, numberInfo);
            }
        }

        //======================================================================
        private void UpdateNumberSprite(string numberName, NumberInfo numberInfo = null)
        {
            // A null record is looked up by name; an unknown name leaves nothing to update.
            if (numberInfo == null)
            {
                numberInfo = GetNumberInfo(numberName);
            }

            if (numberInfo != null)
            {
                Vector3 localPosition;
                string postFix = "_m";
                // One less than the digit count Utility.GetDigitNumber reports, which is the place
                // index of the highest digit to show.
                int maxDigitNumber = (Utility.GetDigitNumber(numberInfo.volume) - 1);
                long numberVolume = numberInfo.volume;
                // Turned into the spacing between neighbouring digits. For example, leftPoint -60,
                // rightPoint 60 and 5 sprites give 120 / 4 = 30.
                float width = (numberInfo.rightPoint - numberInfo.leftPoint);
                int spriteIndex = numberInfo.uiSpriteInfos.Count - 1;
                float firstPoint = 0f;
                string number = string.Empty;
                string key = "number_";
                int keyLength = key.Length;

                // A single sprite has no gaps, so the division is skipped; its span is 0 anyway,
                // because both points come from the same sprite.
                if (spriteIndex != 0)
                {
                    width /= spriteIndex;
                }

                // In fixed mode every slot counts as used, so the layout spans the full width.
                if (numberInfo.numberDigitFixed)
                {
                    maxDigitNumber = (numberInfo.uiSpriteInfos.Count - 1);
                }

                // Left puts the highest shown digit at leftPoint. Center starts at the midpoint
                // and shifts by half the used span: with width 30 and maxDigitNumber 2, firstPoint
                // is 0 + 30, giving digits at 30, 0 and -30. Default leaves firstPoint unused.
                switch (numberInfo.alignmentType)
                {
                    case AlignmentType.Left:
                        firstPoint = numberInfo.leftPoint + width * maxDigitNumber;
                        break;
                    case AlignmentType.Center:
                        firstPoint = numberInfo.leftPoint + ((numberInfo.rightPoint - numberInfo.leftPoint) / 2f);
                        firstPoint += ((maxDigitNumber / 2f) * width);
                        break;
                    case AlignmentType.Right:
                        firstPoint = numberInfo.rightPoint;
                        break;
                }

                for (int i = 0; i < numberInfo.uiSpriteInfos.Count; i++)
                {
                    // The check runs before this place is divided off, so interior zeros stay
                    // visible. For 507: the ones digit shows 7, the remaining 50 shows 0, the
                    // remaining 5 shows 5, and the next slot with 0 remaining is hidden.
                    if (i == 0 || numberVolume > 0 || numberInfo.numberDigitFixed)
                    {
                        if (numberInfo.uiSpriteInfos[i].uiSprite.gameObject.activeSelf == false)
                        {
                            numberInfo.uiSpriteInfos[i].uiSprite.gameObject.SetActive(true);
                        }

                        number = (numberVolume % 10).ToString();
                        // The atlas sprites are expected to be named "0" through "9".
                        numberInfo.uiSpriteInfos[i].uiSprite.spriteName = number;
                        localPosition = numberInfo.uiSpriteInfos[i].gameObject.transform.localPosition;

                        if (numberInfo.alignmentType != AlignmentType.Default)
                        {
                            // Higher places step left by width from firstPoint, while y and z are
                            // kept.
                            numberInfo.uiSpriteInfos[i].gameObject.transform.localPosition = new Vector3(firstPoint - (width * i), localPosition.y, localPosition.z);
                        }
                    }
                    else
                    {
                        numberInfo.uiSpriteInfos[i].uiSprite.gameObject.SetActive(false);
                    }

                    // The shift happens for hidden slots too, keeping place i aligned with 10^i.
                    numberVolume = numberVolume / 10;
                }
            }
        }
    }
}

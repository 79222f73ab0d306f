/*
 * Draws an unsigned number with one SpriteRenderer per digit slot, taking each digit's sprite from
 * numTemplates. Setup writes the digits right-aligned into the slots. It grows the slot array by
 * cloning the first slot, or shrinks it down to its initial size. RenameAndRepos then spaces the
 * slots, groups them by threes and scales them so a longer number fits the starting width. Awake
 * must run first, since it records the initial slot count and spacing that all later layout uses.
 */
using UnityEngine;

namespace UnitySlot
{
	/// <summary>
	/// Вывод чисел в виде текстур
	/// </summary>
	public class SpriteNumber : MonoBehaviour
	{
        
        public enum Align
        {
            /// <summary>
            /// Unknown centers the digits.
            /// </summary>
            Unknown = -1,
            Left,
            Right
        }

        //массив для хранения value дочерних элементов numbers
		[SerializeField]
		private SpriteRenderer[] numbers;		
        [SerializeField]
        private Sprite[] numTemplates;

		[SerializeField]
		private ulong value;

        [SerializeField]
        private bool alignToCenter;

        [SerializeField]
        private Align newAlign = Align.Unknown;

        [SerializeField]
        private bool scalingIfGreaterNumbers = true;

        [SerializeField]
        private bool format = true;

        private float firstDeltaX;

        private int firstCountNumbers = 1;

        public ulong Value
        {
            get
            {
                return value;
            }
            set
            {
                Setup(value);
                
            }
        }

        void Awake ()
        {
            firstCountNumbers = numbers.Length;

	        if(numbers.Length >= 2)
	        {
                // Spacing is the distance between the last two slots; a single slot uses its
                // sprite width plus 5%.
                firstDeltaX = Mathf.Abs(numbers[numbers.Length - 2].transform.localPosition.x - numbers[numbers.Length - 1].transform.localPosition.x);
	        }
	        else if(numbers.Length == 1)
	        {
	            firstDeltaX = numbers[0].sprite.bounds.size.x * 1.05f;
	        }
        }

        void Start()
        {
            Setup(this.value);
        }
		//метод для установки необходимого value
		void Setup(ulong val)
		{
            value = val;
			string valStr = val.ToString();

			// After this call the slot count equals the digit count, or the initial count if that
			// is larger.
			IncNumberPlaces(valStr.Length - numbers.Length);

			for (int i = 0; i < valStr.Length; i++) 
			{
				int numStrPos = valStr.Length - i - 1;
                // numTemplates is indexed by the digit, so it needs entries for 0 to 9.
                int digit = int.Parse(valStr.Substring(numStrPos, 1));

				// Digit i from the right goes into slot i from the end, so the unused slots sit at
				// the front and are hidden below.
				int numPos = numbers.Length - i - 1;

				numbers [numPos].gameObject.SetActive (true);
                numbers[numPos].sprite = numTemplates[digit];
            }
			

			for (int i = 0; i < numbers.Length - valStr.Length; i++) 
			{
				numbers [i].gameObject.SetActive (false);
			}

            // This replaces the RenameAndRepos layout for the shown digits, using unscaled spacing
            // and scale one. For 3 digits at spacing 1, Unknown gives x = -1, 0, 1; Right gives
            // -2, -1, 0; Left gives 0, 1, 2.
            if (alignToCenter)
			    for (int i = 0; i < valStr.Length; i ++) 
                {
                    int numStrPos = valStr.Length - i - 1;
				    int numPos = numbers.Length - i - 1;

                    Vector3 pos = Vector3.zero;
                    float startX = newAlign == Align.Unknown ? -(valStr.Length - 1) * firstDeltaX / 2 : (newAlign == Align.Right ? -(valStr.Length - 1) * firstDeltaX : 0);
                    pos.x = startX + (numStrPos * firstDeltaX);

                    numbers [numPos].transform.localPosition = pos;
                    numbers[numPos].transform.localScale = Vector3.one;
                }
		}

		void IncNumberPlaces(int incCount)
        {
            if (incCount == 0)
                return;

            // Shrinking stops at the initial slot count.
            if (incCount + numbers.Length < firstCountNumbers)
                incCount = firstCountNumbers - numbers.Length;

            SpriteRenderer[] newNumbers = new SpriteRenderer[0];

            if(incCount > 0)
            {
                newNumbers = new SpriteRenderer[incCount];

                for (int i = 0; i < newNumbers.Length; i ++)
                {
                    // New slots are clones of the first slot and go to the front, where the
                    // leading digits are written.
                    GameObject number = Instantiate(numbers[0].gameObject);
                    number.transform.parent = transform;
                    number.transform.localScale = Vector3.one;
                    newNumbers[i] = number.GetComponent<SpriteRenderer>();
                }
            }
            else if(incCount < 0)
            {
                // Slots at the end are destroyed, and the copy below keeps the front ones.
                for (int i = numbers.Length + incCount; i < numbers.Length; i ++)
                {
                    Destroy(numbers[i].gameObject);
                }
            }

            SpriteRenderer[] resizedNumbers = new SpriteRenderer[numbers.Length + incCount];

            for (int i = 0; i < newNumbers.Length; i ++)
            {
                resizedNumbers[i] = newNumbers[i];
            }

            for (int i = newNumbers.Length; i < resizedNumbers.Length; i ++)
            {
                resizedNumbers[i] = numbers[i - newNumbers.Length];
            }

            numbers = resizedNumbers;

            RenameAndRepos(incCount, scalingIfGreaterNumbers);
        }

        void RenameAndRepos(int incCount, bool scaling = true)
        {
            float scale = 1;
            // newCountChars plus firstCountNumbers is numbers.Length, so countChars is the current
            // slot count.
            int newCountChars = numbers.Length - firstCountNumbers;
            int countChars =  firstCountNumbers + newCountChars;

            int indexLastNumber = numbers.Length - 1;

            if (scaling && countChars != 0) 
            {
                if (format)
                {
                    // Each group gap takes room like one more digit. With 3 initial slots and 5
                    // now, scale = 3 / (5 + 1) = 0.5, or 3 / 5 = 0.6 without format.
                    scale = (float)firstCountNumbers / (float)(countChars + countChars / 3);
                }
                else
                {
                    scale = ((float)firstCountNumbers) / (float)countChars;
                }
            }

            float deltaX = firstDeltaX * scale;
            float width = indexLastNumber * deltaX;

            if (format)
            {
                // With 5 slots and deltaX 0.5, width = 4 * 0.5 + 1 * 0.5 = 2.5, so centered
                // placement starts at -1.25.
                width += (indexLastNumber / 3) * deltaX;
            }

            for (int i = 0; i < numbers.Length; i ++)
            {
                numbers[i].name = "num" + i;

                Vector3 pos = Vector3.zero;
                float startX = newAlign == Align.Unknown ? -width / 2 : (newAlign == Align.Right ? -width : 0);
                pos.x = startX + (i * deltaX);

                if (format)
                {
                    // Each slot shifts right by one spacing per group gap before it, with groups
                    // counted from the right. For example, 5 slots give 5 % 3 = 2, so slots 0 and
                    // 1 shift by 0 and slots 2 to 4 by 1; 6 slots shift slots 0 to 2 by 0.
                    int moduleCountChars = numbers.Length % 3;
                    pos.x += ((i + (3 - moduleCountChars) % 3) / 3) * deltaX;
                }

                numbers[i].transform.localPosition = pos;

                if (scaling)
                {
                    numbers[i].transform.localScale = new Vector3(scale, scale, 1);
                }
            }
        }
    }
}

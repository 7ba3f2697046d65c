/*
 * Shows a damage number that disappears about one second after each Show. The absolute value,
 * capped at 99999, is written into the digit list whose size matches the number's digit count.
 * Update counts time_ down and deactivates the object once it drops below zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Battle.UI.Damage
{
    public class BaseView : Base<BaseView>
    {
        [Serializable]
        public class NumberList
        {
            [SerializeField]
            private GameObject gobBase_;

            [SerializeField]
            private Text[] array_;
            
            public void Show(int num)
            {
                // array_[i] gets the 10^i digit. For example, 305 over three fields: i=2 gives 3
                // and leaves 5, i=1 gives 0, i=0 gives 5.
                for (int i = array_.Length - 1; i >= 0; --i)
                {
                    int ten = (int)Mathf.Pow(10, i);
                    int n = num / ten;
                    num -= n * ten;
                    array_[i].text = n.ToString();
                }
                gobBase_.SetActive(true);
            }

            public void Hide()
            {
                gobBase_.SetActive(false);
            }
        }

        private float time_ = 1f;

        [SerializeField]
        private NumberList[] gobNumbers_;

        public void Show(int num)
        {
            time_ = 1f;
            SetActive(true);

            int ten = 0;
            // Negative values show their magnitude, and anything above 99999 shows as 99999.
            num = Mathf.Abs(num);
            num = Mathf.Min(num, 99999);
            foreach (NumberList list in gobNumbers_)
            {
                list.Hide();
            }
            // ten becomes the digit count minus one, capped by the number of lists. For example,
            // 305 passes 10 and 100 but not 1000, so list 2 is used, while 7 uses list 0.
            for (int i = 1; i < gobNumbers_.Length; ++i)
            {
                if (num < (int)Mathf.Pow(10.0f, (float)i))
                {
                    break;
                }
                ten = i;
            }

            gobNumbers_[ten].Show(num);
        }

        public static string PrefabName()
        {
            return "battle_damage_normal";
        }

        protected override void Setup()
        {
        }

        void Awake()
        {
        }

        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // time_ is reset to 1 by each Show, so a new value keeps the popup visible for another
            // second.
            if (time_ < 0)
            {
                gameObject.SetActive(false);
                return;
            }
            time_ -= Time.deltaTime;
        }
    }
}

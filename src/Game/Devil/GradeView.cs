/*
 * Loads the grade prefab under root and writes the grade number into its text.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common;
using Peltevex.Sys.UI;

namespace Peltevex
{
    namespace Game
    {
        namespace Devil
        {
            public class GradeView : MonoBehaviour
            {
                [SerializeField]
                private Text gradeText;

                public static GradeView Create(Transform root, int grade)
                {
                    var ret = Sys.UI.Manager.Create<GradeView>("Prefabs/Devil/devil_grade", root);

                    ret.Setup(grade);

                    return ret;
                }

                /// <summary>
                /// Can be called again on an existing view to change the shown grade.
                /// </summary>
                public void Setup(int grade)
                {
                    gradeText.text = grade.ToString();
                }

            }
        }
    }
}

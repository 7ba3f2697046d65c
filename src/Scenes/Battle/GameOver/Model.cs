/*
 * Holds the Argument passed into the game-over scene; Control reads its callbacks, advice text,
 * battle control and battle type through SceneArg.
 */
using UnityEngine;

namespace Peltevex
{
    namespace Scenes.Battle.GameOver
    {
        public class Model
        {
            /// <summary>
            /// A plain get and set with no checks; it stays null until SetArg is called.
            /// </summary>
            public Argument SceneArg
            {
                get
                {
                    return sceneArg_;
                }
                set
                {
                    sceneArg_ = value;
                }
            }

            private Argument sceneArg_;

            void Awake()
            {

            }

            // Use this for initialization
            void Start()
            {

            }

            // Update is called once per frame
            void Update()
            {

            }

            private void OnDestroy()
            {

            }
        }
    }
}

using UnityEngine;

namespace Peltevex.Scenes.Dungeon
{
    /// <summary>
    /// Component with only empty lifecycle methods; attaching it to a GameObject adds no behaviour.
    /// </summary>
    public class View3D : MonoBehaviour
    {
        public View3D()
        {
        }

        private void Awake()
        {
        }

        // Start is called before the first frame update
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

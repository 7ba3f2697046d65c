/*
 * Steps through the scenes array with an on-screen Next button, loading each scene in Single mode,
 * and keeps this object alive across those loads so index keeps counting from where it was.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Application.Scenes._Test.HomeDevilFomation.Scripts
{
    public class SceneChanger : MonoBehaviour
    {
        public string[] scenes;

        public int index;

        void OnGUI()
        {
            if(GUI.Button(new Rect(100,0,100,100),"Next"))
            {
                // Pre-increment then wrap: with three scenes and index 2 the result is 3 % 3 = 0,
                // back to the first entry, so scenes must hold at least one name.
                index = ++index % scenes.Length;

                SceneManager.LoadScene(scenes[index],LoadSceneMode.Single);
            }
        }
		
		void Awake()
        {
		
		}
		
		void Start() 
        {
		    GameObject.DontDestroyOnLoad(gameObject);
		}
		
		void Update() 
        {
		
		}
		
		void OnDestroy() 
        {
		
		}
	}
}

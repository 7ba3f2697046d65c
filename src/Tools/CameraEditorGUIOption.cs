/*
 * When showGUI is set at Awake, builds a static copy of the battle UI. It instantiates the battle
 * UI prefab and strips the CommandView and PressturnView components while leaving their objects in
 * place. It then triggers entry animations, fills five status slots with the status prefab and
 * hides the MP popup. Every lookup goes through GetTransformWithName by object name.
 */
using UnityEngine;

using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Tools
{
    public class CameraEditorGUIOption : MonoBehaviour
    {
        // 戦闘UIビュー作成用プレファブ
        public GameObject pBattleUI;
        // ステータスビュー作成用プレファブ
        public GameObject pStatus;

        // GUI表示フラグ
        public bool showGUI = false;

        // 子孫オブジェクトの特定名称検索関数
        private Transform GetTransformWithName(string name, Transform trans)
        {
            // Depth-first search that tests the node itself first, so the root can match. The
            // first match in child order wins, and null comes back when nothing matches.
            if (trans.gameObject.name == name)
            {
                return trans;
            }

            foreach (Transform childTransform in trans)
            {
                Transform checkTransform = GetTransformWithName(name, childTransform);
                if (checkTransform)
                {
                    return checkTransform;
                }
            }
            return null;
        }

        private void Init()
        {
            // UIを生成
            GameObject battleUI = Instantiate(pBattleUI);
            // 戦闘コマンド
            CommandView cView = battleUI.GetComponentInChildren<CommandView>();
            if (cView)
            {
                cView.enabled = false;
                // The Animator is taken and triggered before the component is destroyed; only the
                // CommandView component goes, and its GameObject stays.
                Animator anim = cView.gameObject.GetComponentInChildren<Animator>();
                anim.SetTrigger("entry");
                DestroyImmediate(cView);
            }
            // プレスターンビュー
            PressturnView pView = battleUI.GetComponentInChildren<PressturnView>();
            if (pView)
            {
                pView.enabled = false;
                DestroyImmediate(pView);
            }

            // サマナーステータス
            Transform sumStatusView = GetTransformWithName("summoner", battleUI.transform);
            if (sumStatusView)
            {
                Animator anim = sumStatusView.GetComponentInChildren<Animator>();
                if (anim != null)
                {
                    anim.SetTrigger("entry");
                }
            }
            // バトルステータスビュー
            Transform statuses = GetTransformWithName("status", battleUI.transform);
            {
                if (statuses)
                {
                    // Slot names 00 to 04; slot 00 gets the active trigger and the others get
                    // entry.
                    string[] names = { "00", "01", "02", "03", "04" };
                    for (int i = 0; i < names.Length; i++)
                    {
                        Transform ts = GetTransformWithName(names[i], statuses.transform);
                        if (ts)
                        {
                            GameObject g_status = Instantiate(pStatus);
                            // World position is copied first; setting the parent through the
                            // property keeps that world position, and scale is then reset to one.
                            g_status.transform.position = ts.position;
                            g_status.transform.parent = ts;
                            g_status.transform.localScale = Vector3.one;

                            Animator anim = g_status.GetComponentInChildren<Animator>();
                            if (names[i] == "00") anim.SetTrigger("active");
                            else anim.SetTrigger("entry");
                        }
                    }

                    // MP表示をOFF
                    Transform mpPopupView = GetTransformWithName("mp_pop", statuses.transform);
                    // mp_pop must exist under the status node.
                    mpPopupView.gameObject.SetActive(false);
                }
            }
        }

        void Awake()
        {
            // Checked only once here, so changing showGUI after Awake does not build or remove the
            // UI.
            if (showGUI)
            {
                Init();
            }
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        void OnDestroy()
        {
        }
    }
}

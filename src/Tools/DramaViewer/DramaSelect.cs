/*
 * Presents a three-level category, chapter and scene picker for drama scripts and starts playback
 * of the chosen one. Setup asks the server for every drama path through the BaseScene connection.
 * The reply is split on '/' into a Category→Chapter→Scene tree, which replaces the current tree
 * and resets all three selections to zero. Clicking a row reports its index, updates the selection
 * fields and rebuilds the dependent lists and the play button label. The play button joins the
 * three names as category/chapter/scene and passes that path to BaseScene.SetDrama; Setup must run
 * first because it creates the ScrollView components the refresh methods use.
 */
using UnityEngine;
using UnityEngine.Events;
using TALVORA.Common;
using TALVORA.Http;
using Peltevex;
using Peltevex.Common;
using Peltevex.Utility;
using UIButton = UnityEngine.UI.Button;
using Peltevex.Http.Drama;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

namespace Peltevex.Tools.DramaViewer
{

    public class DramaSelect : MonoBehaviour
    {
        public UIButton buttonPlay_;
        /// <summary>
        /// Template row: Setup hides it and each list entry is an active clone, so only the clones
        /// show.
        /// </summary>
        public GameObject scrollRectItemPrefab_;
        public ScrollRect scrollRectCategory_;
        public ScrollRect scrollRectChapter_;
        public ScrollRect scrollRectScene_;
        public Text txt_name;

        /// <summary>
        /// Label that setButtonText writes to; it is set directly rather than found through the
        /// button.
        /// </summary>
        public Text btn_text_;

        /// <summary>
        /// Indices into categories_, into the chosen category's chapters and into the chosen
        /// chapter's scenes. They can point past the end, for example 0 when a list is empty, and
        /// getSceneSet reports that case as null.
        /// </summary>
        private int selectedCategory_ = 0;
        private int selectedChapter_ = 0;
        private int selectedScene_ = 0;

        /// <summary>
        /// Created once in Setup and kept across later Setup calls, so repeated setups don't stack
        /// extra ScrollView components.
        /// </summary>
        private ScrollView scrollViewCategory_ = null;
        private ScrollView scrollViewChapter_ = null;
        private ScrollView scrollViewScene_ = null;

        /// <summary>
        /// Holds the fetch reply between the callback and reload; reload consumes it and sets it
        /// back to null.
        /// </summary>
        private TALVORA.Http.Response response_ = null;
        /// <summary>
        /// Tree built from the server's path list; it starts empty, so getSceneSet yields nulls
        /// until the first reply.
        /// </summary>
        private List<Category> categories_ = new List<Category>();
        private BaseScene base_;

        /// <summary>
        /// Base for the three tree levels; the name is both the row label and the key that find
        /// matches on.
        /// </summary>
        public class Element
        {
            protected string name_ = string.Empty;
            public string Name
            {
                get { return name_; }
                set { name_ = value; }
            }
        }

        //////////////////////////////////////////////////////////////////////////////////

        public class Scene : Element
        {
            public Scene() { }
            public Scene(string name) { Name = name; }
        }

        /// <summary>
        /// Scenes keep insertion order; the indexer throws for out-of-range indices, so callers
        /// check CountScenes first, as getSceneSet does.
        /// </summary>
        public class Chapter : Element
        {
            private List<Scene> scenes_ = new List<Scene>();

            public Chapter() { }
            public Chapter(string name) { Name = name; }

            public int CountScenes { get { return scenes_.Count; } }
            public Scene this[int index] { get { return scenes_[index]; } }
            public int findScene(string name) { return find(scenes_, name); }
            public void add(Scene scene) { scenes_.Add(scene); }
        }

        /// <summary>
        /// Chapters keep insertion order, and the indexer has the same range rule as Chapter's.
        /// </summary>
        public class Category : Element
        {
            List<Chapter> chapters_ = new List<Chapter>();

            public Category() { }
            public Category(string name) { Name = name; }

            public int CountChapters { get { return chapters_.Count; } }
            public Chapter this[int index] { get { return chapters_[index]; } }
            public int findChapter(string name) { return find(chapters_, name); }
            public void add(Chapter chapter) { chapters_.Add(chapter); }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name that returns the first match's index or -1.
        /// For example, names [a, b, a] searched for "a" give 0.
        /// </summary>
        static private int find<T>(List<T> list, string name) where T : Element
        {
            for (int i = 0; i < list.Count; ++i) {
                if (list[i].Name == name) {
                    return i;
                }
            }
            return -1;
        }

        //////////////////////////////////////////////////////////////////////////////////
        public void Setup(BaseScene base_,string name)
        {
            this.base_ = base_;
            this.gameObject.SetActive(true);
            // Hides the template so that only its clones appear in the lists.
            scrollRectItemPrefab_.SetActive(false);

            if (scrollViewCategory_ == null) {
                // initialize returns the component itself, so the added ScrollView can be stored
                // in one expression.
                scrollViewCategory_ = scrollRectCategory_.gameObject.AddComponent<ScrollView>().initialize(scrollRectCategory_);
            }

            if (scrollViewChapter_ == null) {
                scrollViewChapter_ = scrollRectChapter_.gameObject.AddComponent<ScrollView>().initialize(scrollRectChapter_);
            }

            if (scrollViewScene_ == null) {
                scrollViewScene_ = scrollRectScene_.gameObject.AddComponent<ScrollView>().initialize(scrollRectScene_);
            }

            // The lists are rebuilt only inside this callback, after the server answers.
            base_.Connect_.DramaFetchAllRequest((res) =>
            {
                response_ = res;
                reload();
            });

            // Greets the player by appending a fixed suffix to the given name.
            this.txt_name.text = name + " さん ようこそだホ～";
            // Clearing first keeps repeated Setup calls from stacking onDramaPlay listeners, which
            // would send the same path more than once per click.
            buttonPlay_.onClick.RemoveAllListeners();
            buttonPlay_.onClick.AddListener(onDramaPlay);
        }

        /// <summary>
        /// Turns a pending reply into the tree, then resets the selections and redraws. With no
        /// pending reply it still resets and rebuilds from the current tree.
        /// </summary>
        private void reload()
        {
            if (response_ != null)
            {
                DramaFetchAllResponse res = response_ as DramaFetchAllResponse;
                categories_ = Scanner.scan(res.paths);
                // Clearing the reply makes a later reload without a new fetch reuse the tree just
                // built.
                response_ = null;
            }

            clearUI();
        }

        /// <summary>
        /// Builds the tree in one of two ways: from folders on disk under Application.dataPath, or
        /// from slash-separated path strings. Every method swallows exceptions, so a failure yields
        /// a partial or empty tree instead of throwing.
        /// </summary>
        private static class Scanner
        {
            /// <summary>
            /// Each subfolder of dataPath+root becomes a category, named by its folder name without
            /// extension. root is concatenated directly, so it needs its own leading separator.
            /// </summary>
            public static List<Category> scan(string root)
            {
                List<Category> categories = new List<Category>();
                try
                {
                    string[] directories = Directory.GetDirectories(Application.dataPath + root);
                    if (directories == null) { return categories; }
                    foreach (var path in directories)
                    {
                        Category category = new Category();
                        category.Name = Path.GetFileNameWithoutExtension(path);
                        // Each category folder has its own try/catch, so a folder whose subfolders
                        // can't be read still appears as an empty category.
                        scan(category, path);
                        categories.Add(category);
                    }
                }
                catch { }
                return categories;
            }

            /// <summary>
            /// Each subfolder of a category folder becomes a chapter, with the same naming rule and
            /// the same per-folder failure handling.
            /// </summary>
            private static void scan(Category category, string categoryPath)
            {
                try
                {
                    string[] directories = Directory.GetDirectories(categoryPath);
                    if (directories == null) { return; }
                    foreach (var path in directories)
                    {
                        Chapter chapter = new Chapter();
                        chapter.Name = Path.GetFileNameWithoutExtension(path);
                        scan(chapter, path);
                        category.add(chapter);
                    }
                }
                catch { }
            }

            /// <summary>
            /// Scenes are the .bytes files in a chapter folder, named without extension. For
            /// example, a_text_01.bytes is skipped, while a_01.bytes becomes scene a_01.
            /// </summary>
            private static void scan(Chapter chapter, string chapterPath)
            {
                try
                {
                    string[] files = Directory.GetFiles(chapterPath, "*.bytes");
                    if (files == null) { return; }
                    foreach (var path in files)
                    {
                        string name = Path.GetFileNameWithoutExtension(path);
                        if (name.Contains("_text_")) { /* textは除外 */ continue; }
                        Scene scene = new Scene();
                        scene.Name = name;
                        chapter.add(scene);
                    }
                }
                catch { }
            }

            /// <summary>
            /// Merges entries by name, so each level keeps first-seen order with no duplicates. For
            /// example, ["A/1/x", "A/1/y", "B/2/z"] gives A (chapter 1: x, y) and B (chapter 2: z).
            /// </summary>
            public static List<Category> scan(string[] paths)
            {
                List<Category> categories = new List<Category>();
                try
                {
                    if (paths == null) { return categories; }
                    foreach (var path in paths)
                    {
                        string[] ss = path.Split(new char[] { '/' });
                        // Paths with fewer than three parts are skipped. Parts after the third are
                        // ignored, so "A/1/x/extra" lands on scene x.
                        if (ss == null || ss.Length < 3) { continue; }
                        // Reuses an existing category of the same name; otherwise a new one is
                        // appended at the end.
                        int index = find(categories, ss[0]);
                        Category category;
                        if (0 <= index)
                        {
                            category = categories[index];
                        }
                        else
                        {
                            category = new Category(ss[0]);
                            categories.Add(category);
                        }

                        index = category.findChapter(ss[1]);
                        Chapter chapter;
                        if (0 <= index)
                        {
                            chapter = category[index];
                        }
                        else
                        {
                            chapter = new Chapter(ss[1]);
                            category.add(chapter);
                        }

                        index = chapter.findScene(ss[2]);
                        // A repeated full path adds nothing, so scene names stay unique within a
                        // chapter.
                        if (index < 0) { chapter.add(new Scene(ss[2])); }
                    }
                }
                catch { }
                // If an exception occurs partway through, the categories built so far are
                // returned.
                return categories;
            }
        }

        /// <summary>
        /// Resets every level to its first item and redraws; updateUIChapter also refills the scene
        /// list.
        /// </summary>
        private void clearUI()
        {
            selectedCategory_ = 0;
            selectedChapter_ = 0;
            selectedScene_ = 0;
            updateUICategory();
            updateUIChapter();
            updateButtonPlay();
        }

        /// <summary>
        /// Does nothing unless all three levels resolve; updateButtonPlay disables the button in
        /// the same case.
        /// </summary>
        private void onDramaPlay()
        {

            Category category;
            Chapter chapter;
            Scene scene;
            getSceneSet(out category, out chapter, out scene);
            if (category == null || chapter == null || scene == null) { return; }
            // Rebuilds the path in the same category/chapter/scene form that the tree was parsed
            // from.
            string path = Peltevex.Utility.SharedStringBuilder.get().AppendFormat("{0}/{1}/{2}",
                category.Name, chapter.Name, scene.Name).ToString();

            base_.SetDrama(path);
        }

        /// <summary>
        /// Resolves the indices top-down and stops at the first one out of range, leaving that
        /// output and the deeper ones null. For example, with 2 categories and selectedCategory_ 5
        /// all three are null; with a valid category that has no chapters, only category is set.
        /// </summary>
        private void getSceneSet(out Category category, out Chapter chapter, out Scene scene)
        {
            category = null;
            chapter = null;
            scene = null;
            if (selectedCategory_ < 0 || categories_.Count <= selectedCategory_) { return; }
            category = categories_[selectedCategory_];
            if (selectedChapter_ < 0 || category.CountChapters <= selectedChapter_) { return; }
            chapter = category[selectedChapter_];
            if (selectedScene_ < 0 || chapter.CountScenes <= selectedScene_) { return; }
            scene = chapter[selectedScene_];
        }

        /// <summary>
        /// Always resets the chapter and scene to 0, even when the same category is clicked again.
        /// The category list itself is not rebuilt.
        /// </summary>
        private void onClickItemCategory(int index)
        {
            selectedCategory_ = index;
            selectedChapter_ = 0;
            selectedScene_ = 0;
            updateUIChapter();
            updateButtonPlay();
        }

        /// <summary>
        /// A click on the already-selected chapter is ignored; otherwise the scene resets and both
        /// the chapter and scene lists are rebuilt.
        /// </summary>
        private void onClickItemChapter(int index)
        {
            if (index != selectedChapter_)
            {
                selectedChapter_ = index;
                selectedScene_ = 0;
                updateUIChapter();
                updateButtonPlay();
            }
        }

        /// <summary>
        /// A scene change affects only the button label; the lists stay as they are.
        /// </summary>
        private void onClickItemScene(int index)
        {
            if (index != selectedScene_)
            {
                selectedScene_ = index;
                updateButtonPlay();
            }
        }

        /// <summary>
        /// Destroys the old rows and adds one active clone per category, each reporting its own
        /// index back to onClickItemCategory.
        /// </summary>
        private void updateUICategory()
        {
            scrollViewCategory_.clear();
            for (int i = 0; i < categories_.Count; ++i)
            {
                GameObject go = Instantiate<GameObject>(scrollRectItemPrefab_);
                go.SetActive(true);
                go.AddComponent<ScrollItem>().initialize(onClickItemCategory, i, categories_[i].Name);
                scrollViewCategory_.add(go);
            }
        }

        /// <summary>
        /// Both dependent lists are cleared first. Chapters are refilled only if the category
        /// resolves, and scenes only if the chapter does, so no stale scene list remains after a
        /// category change.
        /// </summary>
        private void updateUIChapter()
        {
            Category category;
            Chapter chapter;
            Scene s;
            getSceneSet(out category, out chapter, out s);
            scrollViewChapter_.clear();
            scrollViewScene_.clear();

            if (category == null) { return; }
            for (int i = 0; i < category.CountChapters; ++i)
            {
                GameObject go = Instantiate<GameObject>(scrollRectItemPrefab_);
                go.SetActive(true);
                go.AddComponent<ScrollItem>().initialize(onClickItemChapter, i, category[i].Name);
                scrollViewChapter_.add(go);
            }

            if (chapter == null) { return; }
            for (int i = 0; i < chapter.CountScenes; ++i)
            {
                GameObject go = Instantiate<GameObject>(scrollRectItemPrefab_);
                go.SetActive(true);
                go.AddComponent<ScrollItem>().initialize(onClickItemScene, i, chapter[i].Name);
                scrollViewScene_.add(go);
            }
        }

        /// <summary>
        /// Builds the label from the resolved levels, each prefixed by '/', and enables the button
        /// only when a scene resolved. For example, A/1/x gives "Play: /A/1/x", while a category
        /// with no chapters gives "Play: /A" and a disabled button.
        /// </summary>
        private void updateButtonPlay()
        {
            Category category;
            Chapter chapter;
            Scene scene;
            getSceneSet(out category, out chapter, out scene);

            string text = string.Empty;
            bool interactable = false;
            if (category != null)
            {
                text += "/" + category.Name;
                if (chapter != null)
                {
                    text += "/" + chapter.Name;
                }
                if (scene != null)
                {
                    text += "/" + scene.Name;
                    interactable = true;
                }
            }
            setButtonText(buttonPlay_, "Play: "+text);
            buttonPlay_.interactable = interactable;
        }

        private void setButtonText(UIButton button, string text)
        {
            this.btn_text_.text = text;
        }

        /// <summary>
        /// Tracks the rows it parented under a ScrollRect's content so they can be destroyed
        /// together; Active toggles the whole ScrollRect object.
        /// </summary>
        public class ScrollView : MonoBehaviour
        {
            private ScrollRect parent_;
            private List<GameObject> items_ = new List<GameObject>();

            public bool Active
            {
                get { return parent_.gameObject.activeSelf; }
                set { parent_.gameObject.SetActive(value); }
            }

            public ScrollView initialize(ScrollRect parent)
            {
                parent_ = parent;
                return this;
            }

            public void clear()
            {
                foreach (var o in items_)
                {
                    // Destroy is deferred to the end of the frame, so detaching first keeps old
                    // rows out of content while new rows are added in the same frame.
                    o.transform.SetParent(null);
                    Destroy(o);
                }
                items_.Clear();
            }

            public int size() { return items_.Count; }

            public void add(GameObject item)
            {
                // Passing false keeps the prefab's local layout instead of preserving its world
                // position.
                item.transform.SetParent(parent_.content, false);
                item.transform.SetAsLastSibling();
                items_.Add(item);
            }

            /// <summary>
            /// The index must be in range; GetComponent gives null if the object has no ScrollItem.
            /// </summary>
            public ScrollItem get(int index) { return items_[index].GetComponent<ScrollItem>(); }

            /// <summary>
            /// Compares references, so adding the same object twice keeps one entry, while a
            /// different clone with equal content is still added.
            /// </summary>
            public void addNoDuplicate(GameObject item)
            {
                foreach (var o in items_)
                {
                    if (item == o)
                    {
                        return;
                    }
                }
                add(item);
            }
        }

        /// <summary>
        /// Binds a row's button to a callback that receives the row's index, and writes the name
        /// into the row's text.
        /// </summary>
        public class ScrollItem : MonoBehaviour
        {
            public delegate void OnClickItem(int index);

            public string name_;
            public int index_ = 0;
            private OnClickItem onClickDelegate_ = null;

            public void initialize(OnClickItem onClickDelegate, int index, string name)
            {
                this.onClickDelegate_ = onClickDelegate;
                this.index_ = index;
                var button = transform.GetComponent<UIButton>();
                if (null != button)
                {
                    // No earlier listeners are removed, so initializing one row twice would fire
                    // the callback twice per click.
                    button.onClick.AddListener(onClick);
                }
                // Searches the row itself and then its children, and takes the first active Text
                // found.
                var text = transform.GetComponentInChildren<Text>();
                if (null != text)
                {
                    text.text = name;
                }
                this.name_ = name;
            }

            public void onClick()
            {
                if (onClickDelegate_ != null)
                {
                    onClickDelegate_(this.index_);
                }
            }
        }

    }
}

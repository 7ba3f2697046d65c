/*
 * An abstract MonoBehaviour base for battle config pages, plus nested helpers that derived pages
 * build on. DataBase finds a derived class's Toggle fields by reflection, writes their isOn states
 * as JSON through a key/value list wrapper, and stores them in a text file named after the class.
 * Dialog<T> shows and hides a dialog object, calls its data's open and close hooks, and forwards
 * Save, Load and SaveClear to it. Small wrappers cache values from a slider, dropdown and input
 * field, and LogItem cycles a fixed set of log panels. Lock and UnLock switch pointer hits on an
 * optional scroll graphic.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Peltevex.Scenes.Battle.Config
{
    public abstract class PageBase : MonoBehaviour
    {
        [Serializable]
        public abstract class DataBase : ISerializationCallbackReceiver
        {
            /// <summary>
            /// Unity's serializer cannot store a Dictionary directly, so this keeps the entries as
            /// two parallel lists and rebuilds the dictionary after deserialization.
            /// </summary>
            [Serializable]
            public class Serialization<TKey, TValue> : ISerializationCallbackReceiver
            {
                [SerializeField]
                List<TKey> keys_ = null;

                [SerializeField]
                List<TValue> values_ = null;

                Dictionary<TKey, TValue> target_ = null;

                public Dictionary<TKey, TValue> ToDictionary()
                { return target_; }

                public void SetTarget(Dictionary<TKey, TValue> target)
                {
                    target_ = target;
                }

                /// <summary>
                /// Keys and Values of one unchanged Dictionary enumerate in matching order, so
                /// index i of keys_ pairs with index i of values_. With no target set, the lists
                /// stay as they were.
                /// </summary>
                public void OnBeforeSerialize()
                {
                    if (null == target_) return;
                    keys_ = new List<TKey>(target_.Keys);
                    values_ = new List<TValue>(target_.Values);
                }

                /// <summary>
                /// Pairs only up to the shorter list. For example, 3 keys and 2 values give a
                /// 2-entry dictionary. A duplicate key makes Dictionary.Add throw
                /// ArgumentException.
                /// </summary>
                public void OnAfterDeserialize()
                {
                    var count = Math.Min(keys_.Count, values_.Count);
                    target_ = new Dictionary<TKey, TValue>(count);
                    for (var i = 0; i < count; ++i)
                    {
                        target_.Add(keys_[i], values_[i]);
                    }
                }
            }

            [Serializable]
            public class InfoBase : UnityEngine.ISerializationCallbackReceiver
            {
                [SerializeField]
                Serialization<string, string> serializables_ = new Serialization<string, string>();

                public void OnAfterDeserialize()
                {
                }

                public void OnBeforeSerialize()
                {
                }

                /// <summary>
                /// Collects every non-null instance field as its ToString text, keyed by field
                /// name. For example, isOn set to true is stored as "isOn" → "True". GetFields on
                /// the runtime type does not return private fields declared in a base class, so for
                /// a ToggleData only isOn is gathered.
                /// </summary>
                public void Serialize()
                {
                    var targets = new Dictionary<string, string>();

                    var fields = GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    foreach (var f in fields)
                    {
                        var obj = f.GetValue(this);
                        if (null == obj) continue;

                        var key = f.Name;
                        targets[key] = obj.ToString();
                    }
                    serializables_.SetTarget(targets);
                }

                /// <summary>
                /// Reads the dictionary that OnAfterDeserialize rebuilt. Fields with no entry keep
                /// their current values. For example, "True" is converted back into a bool field by
                /// Convert.ChangeType.
                /// </summary>
                public void Deserialize()
                {
                    var targets = serializables_.ToDictionary();

                    var fields = GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    foreach (var f in fields)
                    {
                        var key = f.Name;
                        string value = null;
                        if (!targets.TryGetValue(key, out value)) continue;

                        // The stored string is converted to the field type; fields of types that
                        // cannot be converted from text (such as serializables_) are skipped.
                        if (!typeof(IConvertible).IsAssignableFrom(f.FieldType)) continue;
                        f.SetValue(this, Convert.ChangeType(value, f.FieldType));
                    }
                }

                /// <summary>
                /// A hook that pushes the stored state onto a live UI object. The base version
                /// leaves the object untouched.
                /// </summary>
                public virtual void ToConvert(object obj)
                {
                }
            }

            [Serializable]
            public class ToggleData : PageBase.DataBase.InfoBase
            {
                public bool isOn;
                public ToggleData(bool isOn)
                {
                    this.isOn = isOn;
                }

                /// <summary>
                /// The argument must be a Toggle, or the cast throws InvalidCastException.
                /// Assigning isOn on a Unity Toggle raises its onValueChanged only when the value
                /// actually changes.
                /// </summary>
                public override void ToConvert(object obj)
                {
                    var toggle = (Toggle)obj;
                    toggle.isOn = isOn;
                }
            }

            /// <summary>
            /// Called first by Dialog&lt;T&gt;.Setup, before the dialog button gets its listener.
            /// </summary>
            public abstract void Setup();

            public virtual void OnDestroy()
            {
            }

            public virtual void Update(float delta)
            {
            }

            public virtual void DialogOpen()
            {
            }

            public virtual void DialogClose()
            {
            }

            /// <summary>
            /// Only fields whose type is exactly Toggle contribute. Each one becomes an entry keyed
            /// by field name, whose value is the JSON text of a ToggleData built from that toggle's
            /// isOn. For example, a field toggleA_ produces keys_ ["toggleA_"] and values_ holding
            /// that JSON string. Every Toggle field must be assigned, since a null one fails at
            /// .isOn.
            /// </summary>
            public string ToJson()
            {
                var fields = GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                var targets = new Dictionary<string, string>();
                foreach (var f in fields)
                {
                    if (f.FieldType == typeof(Toggle))
                    {
                        targets[f.Name] =
                            JsonUtility.ToJson(
                                new ToggleData(
                                    (f.GetValue(this) as Toggle).isOn
                                )
                            );
                        continue;
                    }
                }

                var serialization = new Serialization<string, string>();
                serialization.SetTarget(targets);

                return JsonUtility.ToJson(serialization);
            }

            /// <summary>
            /// Field names are the lookup keys, so a renamed field loses its saved state. Null or
            /// empty input, unparsable JSON and missing entries all leave the toggles unchanged.
            /// Matching Toggle fields get their isOn restored through ToggleData.ToConvert.
            /// </summary>
            public void FromJson(string jsonStr)
            {
                var fields = GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

                if (null == jsonStr || jsonStr.Length <= 0) return;

                var serialization = JsonUtility.FromJson<Serialization<string, string>>(jsonStr);
                if (null == serialization) return;

                var targets = serialization.ToDictionary();
                if (null == targets) return;

                foreach (var f in fields)
                {
                    InfoBase info = null;
                    string value = null;
                    if (!targets.TryGetValue(f.Name, out value)) continue;

                    if (f.FieldType == typeof(Toggle))
                    {
                        info = JsonUtility.FromJson<ToggleData>(value);
                    }

                    // Entries whose field is not a Toggle produce no InfoBase and are ignored.
                    if (null == info) continue;

                    info.ToConvert(f.GetValue(this));
                }
            }

            public void OnBeforeSerialize()
            {
            }

            public void OnAfterDeserialize()
            {
            }

            /// <summary>
            /// Overwrites &lt;GetDir()&gt;&lt;runtime class name&gt;.txt with the ToJson output,
            /// written in code page 932. Deserialize reads the file back with the same encoding.
            /// </summary>
            public void Serialize()
            {
                var path = GetDir() + GetType().Name + ".txt";
                using (var st = new StreamWriter(path, false, Encoding.GetEncoding(932)))
                {
                    st.Write(ToJson());
                }
            }

            /// <summary>
            /// File.Delete does not throw when the file is absent, so clearing twice is harmless.
            /// </summary>
            public void SaveClear()
            {
                var path = GetDir() + GetType().Name + ".txt";
                File.Delete(path);
            }

            /// <summary>
            /// With no saved file yet, the current toggle states are kept.
            /// </summary>
            public void Deserialize()
            {
                var path = GetDir() + GetType().Name + ".txt";
                if (!File.Exists(path)) return;

                using (var st = new StreamReader(path, Encoding.GetEncoding(932)))
                {
                    FromJson(st.ReadToEnd());
                }
            }

            /// <summary>
            /// Maps the project's Assets folder path to a folder under Temp. For example,
            /// "C:/Proj/Assets" becomes "C:/Proj/Temp/Battle/Config/". Replace acts on every
            /// "/Assets" in the path. The trailing slash lets callers append a file name directly,
            /// and the folder is created on first use.
            /// </summary>
            protected static string GetDir()
            {
                var dir = Application.dataPath.Replace("/Assets", "/Temp/Battle/Config/");
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                return dir;
            }
        }

        /// <summary>
        /// Wraps one dialog GameObject, an optional button that opens and closes it, and a DataBase
        /// subclass that holds its state.
        /// </summary>
        public class Dialog<T> where T : DataBase
        {
            [SerializeField]
            protected GameObject objDialog_ = null;

            public GameObject ObjDialog
            { get { return objDialog_; } }

            [SerializeField]
            Button btn_ = null;

            [SerializeField]
            T data_ = null;

            public T Data
            { get { return data_; } }

            /// <summary>
            /// Data setup runs even when there is no button. When closing, DialogClose runs before
            /// the object is hidden. When opening, the object is shown before DialogOpen runs. In
            /// both cases the data's hooks see the dialog active.
            /// </summary>
            public void Setup()
            {
                data_.Setup();
                if (null == btn_) return;
                btn_.onClick.AddListener(() =>
                {
                    if (objDialog_.activeSelf)
                    {
                        data_.DialogClose();
                        objDialog_.SetActive(false);
                    }
                    else
                    {
                        objDialog_.SetActive(true);
                        data_.DialogOpen();
                    }
                });
            }

            /// <summary>
            /// Hides the dialog, so it starts closed whenever the page is opened.
            /// </summary>
            public virtual void Open()
            {
                objDialog_.SetActive(false);
            }

            /// <summary>
            /// Save, SaveClear and Load each do nothing when no data object is assigned.
            /// </summary>
            public void Save()
            {
                if (null != data_)
                {
                    data_.Serialize();
                }
            }

            public void SaveClear()
            {
                if (null != data_)
                {
                    data_.SaveClear();
                }
            }

            public void Load()
            {
                if (null != data_)
                {
                    data_.Deserialize();
                }
            }
        }

        [Serializable]
        public class TextItem
        {
            [SerializeField]
            Text text0_ = null;

            [SerializeField]
            Text text1_ = null;

            public void SetText0(string text)
            {
                text0_.text = text;
            }

            public void SetText1(string text)
            {
                text1_.text = text;
            }
        }

        /// <summary>
        /// Mirrors a Slider into an optional label and an optional input field, and caches the
        /// numeric result in Value.
        /// </summary>
        [Serializable]
        public class SliderItem
        {
            [SerializeField]
            Slider slider_ = null;

            [SerializeField]
            Text txt_ = null;

            [SerializeField]
            InputField inField_ = null;

            public float Value
            { get; private set; }

            string txtFormat_ = "{0:f1}";

            /// <summary>
            /// Value starts from the slider. Each slider change is formatted with txtFormat_ (one
            /// decimal) and parsed back, so Value holds the rounded figure. For example, 0.46
            /// becomes "0.5", which gives 0.5. When both label and field exist, the field's text is
            /// parsed. With neither, Value becomes 0. Typed input updates the label and Value but
            /// not the slider, and non-numeric text makes float.Parse throw FormatException.
            /// </summary>
            public void Setup()
            {
                Value = slider_.value;

                slider_.onValueChanged.AddListener((value) =>
                    {
                        var str = "0";
                        if (null != txt_)
                        {
                            txt_.text = string.Format(txtFormat_, value);
                            str = txt_.text;
                        }
                        if (null != inField_)
                        {
                            inField_.text = string.Format(txtFormat_, value);
                            str = inField_.text;
                        }
                        Value = float.Parse(str);
                    }
                );

                if (null != inField_)
                {
                    inField_.onEndEdit.AddListener((valueStr) =>
                    {
                        if (null != txt_)
                        {
                            txt_.text = valueStr;
                        }
                        Value = float.Parse(valueStr);
                    });
                }
            }
        }

        [Serializable]
        public class DropDownItem
        {
            public Dropdown Item
            { get { return dropDown_; } }

            [SerializeField]
            Dropdown dropDown_ = null;

            public string ValueStr
            { get; private set; }

            public int Value
            { get; private set; }

            /// <summary>
            /// valueChanged must be non-null. It runs after Value and ValueStr have been updated to
            /// the chosen index and its option text.
            /// </summary>
            public void Setup(System.Action valueChanged)
            {
                dropDown_.onValueChanged.AddListener((value) =>
                    {
                        Value = value;
                        ValueStr = dropDown_.options[value].text;
                        valueChanged();
                    }
                    );
            }

            /// <summary>
            /// Replaces all options and selects defaultValue, which is treated as an index into
            /// listItem.
            /// </summary>
            public void Refresh(List<string> listItem, int defaultValue = 0)
            {
                dropDown_.ClearOptions();
                dropDown_.AddOptions(listItem);
                dropDown_.value = defaultValue;
            }
        }

        [Serializable]
        public class InputFieldItem
        {
            [SerializeField]
            InputField inputField_;

            public InputField Item
            { get { return inputField_; } }

            public string Value
            { get; private set; }

            /// <summary>
            /// Value changes only when editing ends, not on each keystroke. The callback then runs
            /// and must be non-null.
            /// </summary>
            public void Setup(System.Action valueChanged)
            {
                inputField_.onEndEdit.AddListener((value) =>
                {
                    Value = value;
                    valueChanged();
                });
            }
        }

        /// <summary>
        /// Keeps maxLog_ log panels in a ring. Lines are added to the current page's Data, and
        /// NewPage writes that page into the next panel in the ring and moves that panel to the
        /// top.
        /// </summary>
        [Serializable]
        public class LogItem
        {
            public class Data
            {
                List<string> txtList_ = new List<string>();

                public List<string> TxtList { get { return txtList_; } }

                public void Add(string log)
                {
                    txtList_.Add(log);
                }

                public void Clear ()
                {
                    txtList_.Clear();
                }
            }

            [SerializeField]
            GameObject content_ = null;

            [SerializeField]
            RectTransform rtrsElement_ = null;

            Data data_ = null;
            int index_ = 0;

            [SerializeField]
            int maxLog_ = 10;

            List<Data> dataList_ = new List<Data>();

            List<RectTransform> elements_ = new List<RectTransform>();

            /// <summary>
            /// Clones the template maxLog_ times under content_, each hidden and with its own Data.
            /// The template itself is then hidden. maxLog_ must be at least 1, or dataList_[0]
            /// throws.
            /// </summary>
            public void Setup()
            {
                for (int i = 0; i < maxLog_; ++i)
                {
                    var inst = GameObject.Instantiate(rtrsElement_) as RectTransform;
                    inst.SetParent(content_.transform, false);
                    inst.SetAsFirstSibling();
                    inst.gameObject.SetActive(false);

                    elements_.Add(inst);

                    data_ = new Data();
                    dataList_.Add(data_);
                }
                rtrsElement_.gameObject.SetActive(false);

                data_ = dataList_[0];
            }

            public void AddLog(string log)
            {
                data_.Add(log);
            }

            /// <summary>
            /// An empty page returns early and does not use up a panel. Otherwise its lines are
            /// joined with "\n" and no trailing newline. Then index_ wraps: with maxLog_ 10, the
            /// 10th page sets index_ back to 0, so the oldest panel is overwritten next. The next
            /// page's lines are cleared before reuse.
            /// </summary>
            public void NewPage()
            {
                if (data_.TxtList.Count <= 0)
                {
                    return;
                }

                var rtrs = elements_[index_];
                var txt = rtrs.GetComponentInChildren<Text>();

                var str = string.Empty;
                var cnt = 0;
                foreach (var t in data_.TxtList)
                {
                    str += t;
                    if (++cnt != data_.TxtList.Count)
                    {
                        str += "\n";
                    }
                }

                txt.text = str;
                rtrs.SetAsFirstSibling();
                rtrs.gameObject.SetActive(true);

                if (++index_ >= maxLog_)
                {
                    index_ = 0;
                }

                data_ = dataList_[index_];
                data_.TxtList.Clear();
            }

            /// <summary>
            /// Empties the current page and every panel's text, but leaves the panels active. data_
            /// keeps pointing at the same Data, and index_ resets to 0, so the next NewPage writes
            /// into panel 0.
            /// </summary>
            public void Clear()
            {
                data_.Clear();
                foreach (var rtrs in elements_)
                {
                    var txt = rtrs.GetComponentInChildren<Text>();
                    txt.text = string.Empty;
                }
                index_ = 0;
            }
        }

        /// <summary>
        /// Optional. Lock and UnLock switch whether this graphic receives pointer raycasts, and do
        /// nothing when it is unset.
        /// </summary>
        [SerializeField]
        Graphic scrollRaycastTarget_ = null;

        public abstract void Open();
        public abstract void Close();

        public void Lock()
        {
            if (null != scrollRaycastTarget_)
            {
                scrollRaycastTarget_.raycastTarget = false;
            }
        }

        public void UnLock()
        {
            if (null != scrollRaycastTarget_)
            {
                scrollRaycastTarget_.raycastTarget = true;
            }
        }

        void Awake()
        {
        }

        void Start()
        {
        }

        void Update()
        {
        }

        void OnDestroy()
        {
        }
    }
}

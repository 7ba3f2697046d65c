/*
 * Builds a list of id and attr pairs from devil arrays, one entry per distinct id. It turns that
 * list into a JSON array string by plain string concatenation.
 */
using Peltevex.Http.Devil;

namespace Peltevex
{
    namespace Game
    {
        namespace Devil
        {
            public class Analyze
            {
                public int id;
                public int attr;

                public Analyze() { }
                public Analyze(int id, int attr)
                {
                    this.id = id;
                    this.attr = attr;
                }

                /// <summary>
                /// Writes one object such as {"id": 3,"attr": 1}.
                /// </summary>
                private string ToJson()
                {
                    string ret = "{\"id\": " + this.id + ",\"attr\": "
                        + this.attr
                        + "}";
                    return ret;

                }

                /// <summary>
                /// Joins the objects with commas and leaves no trailing comma. An empty array gives
                /// "[]" and two entries give [{...},{...}].
                /// </summary>
                public static string ToJson(Analyze[] analyze)
                {
                    string ret = "[";
                    for (int i = 0; i < analyze.Length; ++i)
                    {
                        Analyze an = analyze[i];
                        ret += an.ToJson();
                        if (i != analyze.Length - 1)
                        {
                            ret += ",";
                        }
                    }
                    ret += "]";

                    return ret;
                }

                /// <summary>
                /// Keeps the first entry for each id and drops later duplicates. For example, ids
                /// 5, 7, 5 give two entries, with attr taken from the first 5. The array grows by
                /// one for each kept entry.
                /// </summary>
                public static Analyze[] CreateAnalyze(SCDevil[] devils)
                {
                    Analyze[] analyzes = new Analyze[0];

                    for(int i = 0; i < devils.Length; ++i)
                    {
                        bool isExists = System.Array.Exists(analyzes, (Analyze t) =>
                        {
                            return t.id == devils[i].id;
                        });
                        if (isExists) continue;

                        System.Array.Resize(ref analyzes, analyzes.Length + 1);
                        analyzes[analyzes.Length - 1] = new Analyze(devils[i].id, devils[i].anlz);
                    }

                    return analyzes;
                }

                /// <summary>
                /// Works like the SCDevil overload, except the id is cast to int for both the
                /// duplicate check and the stored value.
                /// </summary>
                public static Analyze[] CreateAnalyze(SCObsDevil[] devils)
                {
                    Analyze[] analyzes = new Analyze[0];

                    for (int i = 0; i < devils.Length; ++i)
                    {
                        bool isExists = System.Array.Exists(analyzes, (Analyze t) =>
                        {
                            return t.id == (int)devils[i].id;
                        });
                        if (isExists) continue;

                        System.Array.Resize(ref analyzes, analyzes.Length + 1);
                        analyzes[analyzes.Length - 1] = new Analyze((int)devils[i].id, devils[i].anlz);
                    }

                    return analyzes;
                }

            }
        }
    }
}

/*
 * Shared static helpers for the battle scene: a lazily created singleton holder used to reach
 * GameManager and DataManager, coroutines that delay a callback by time, frames or a condition,
 * skill lookups, and small utilities for preferences, random checks, flags, camera choice, display
 * text and animation waits. Skill lookups try the battle data first and fall back to copying
 * master data from Context, and GetChainSkillList relies on GetChainSkill, which returns a fresh
 * copy of the chain skill with its attribute reset. ObscuredRandomCryptoKey must keep its order:
 * drop the detector and DataManager, replace the obscured keys, then rebuild the detector and hand
 * it to a new DataManager. The Functor classes at the end bind arguments so every
 * WaitActionWithParam overload shares one timed loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;

using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;

using Peltevex.Sys;
using Peltevex.Game;
using Peltevex.Common;
using Peltevex.Game.AutoPlay;
using Peltevex.Http.DevilSkill;
using Peltevex.Scenes.Battle.Cheat;
using Peltevex.Common.UI.FlyText;

namespace Peltevex.Scenes.Battle
{
    public class BattleCommon
    {
        /// <summary>
        /// Lazily holds one T per closed generic type in a static field; Instance creates it on
        /// first read and again after Destroy, while Create always replaces any existing instance.
        /// GameManager and DataManager are reached through here, and ObscuredRandomCryptoKey relies
        /// on Destroy followed by Instance to get a fresh DataManager.
        /// </summary>
        public class Singleton<T> where T : class, new()
        {
            static private T instance_;

            static public T Instance
            {
                get
                {
                    if (IsNull())
                    {
                        Create();
                    }
                    return instance_;
                }
            }

            static public void Create()
            {
                instance_ = new T();
            }

            static public void Destroy()
            {
                instance_ = default(T);
            }

            static public bool IsNull()
            {
                return instance_ == null;
            }
        }

        /// <summary>
        /// Plays the error sound cue and shows the "battle_tutorial_warning" text as flying text.
        /// </summary>
        static public void TutorialWarning()
        {
            SE.Play(SE.Cue.ErrorNormal);
            Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("battle_tutorial_warning"));
        }

        /// <summary>
        /// Reflective construction: T needs a public constructor whose single parameter is P1[],
        /// and the whole array is passed as that one argument rather than spread across parameters.
        /// </summary>
        static public T Construct<T, P1>(params P1[] p1)
        {
            return (T)(typeof(T).GetConstructor(new Type[] { typeof(P1[]) }).Invoke(new object[] { p1 }));
        }
        static public T Construct<T>() where T : new()
        {
            return new T();
        }
        /// <summary>
        /// The constructor is looked up by the static type P1, not the runtime type of p1, so T
        /// must declare a public constructor that accepts that type.
        /// </summary>
        static public T Construct<T, P1>(P1 p1)
        {
            return (T)(typeof(T).GetConstructor(new Type[] { typeof(P1) }).Invoke(new object[] { p1 }));
        }
        /// <summary>
        /// Same lookup with two parameters, in the order P1 then P2.
        /// </summary>
        static public T Construct<T, P1, P2>(P1 p1, P2 p2)
        {
            return (T)(typeof(T).GetConstructor(new Type[] { typeof(P1), typeof(P2) }).Invoke(new object[] { p1, p2 }));
        }

        /// <summary>
        /// 指定秒数待ったあとに、関数を呼びます。
        /// </summary>
        /// <returns>The action with parameter.</returns>
        /// <param name="wait">秒数.</param>
        /// <param name="functor">実行するアクション.</param>
        /// <param name="isScaledTime">Time.deltaTimeを使用するならtrue.</param>
        static public IEnumerator WaitActionWithParam(float wait, FunctorBase functor, bool isScaledTime = true)
        {
            // Being an iterator, nothing runs until the caller starts stepping it, usually as a
            // coroutine. A zero wait calls the functor on the first step without yielding a frame;
            // a negative wait skips the loop below and does the same.
            if (wait == 0f)
            {
                functor.Call();
                yield break;
            }
            // Elapsed time is summed from frame deltas, and the loop continues while wait is at
            // least the total. With wait 0.5 at a steady 0.02 s per frame, the total passes 0.5
            // after about 26 yields, and the call happens on the step after that.
            float t = 0f;
            while (wait >= t)
            {
                // Scaled time follows Time.timeScale, so a slowed or paused game stretches the
                // wait; unscaled time ignores it.
                if (isScaledTime)
                {
                    t += UnityEngine.Time.deltaTime;
                }
                else
                {
                    t += UnityEngine.Time.unscaledDeltaTime;
                }
                yield return null;
            }
            functor.Call();
        }

        /// <summary>
        /// Wraps the action in a Functor so that every overload shares the timed loop above.
        /// </summary>
        static public IEnumerator WaitActionWithParam(float wait, System.Action action, bool isScaledTime = true)
        {
            return WaitActionWithParam(wait, new Functor(action), isScaledTime);
        }

        /// <summary>
        /// p1 is stored in the Functor at the moment of this call, so the action later receives the
        /// value given now, not one read when the timer ends.
        /// </summary>
        static public IEnumerator WaitActionWithParam<P1>(float wait, P1 p1, System.Action<P1> action, bool isScaledTime = true)
        {
            return WaitActionWithParam(wait, new Functor<P1>(p1, action), isScaledTime);
        }

        static public IEnumerator WaitActionWithParam<P1, P2>(float wait, P1 p1, P2 p2, System.Action<P1, P2> action, bool isScaledTime = true)
        {
            return WaitActionWithParam(wait, new Functor<P1, P2>(p1, p2, action), isScaledTime);
        }

        static public IEnumerator WaitActionWithParam<P1, P2, P3>(float wait, P1 p1, P2 p2, P3 p3, System.Action<P1, P2, P3> action, bool isScaledTime = true)
        {
            return WaitActionWithParam(wait, new Functor<P1, P2, P3>(p1, p2, p3, action), isScaledTime);
        }

        /// <summary>
        /// 指定フレーム数待ったあとに、関数を呼びます。
        /// </summary>
        /// <returns>The action with frame.</returns>
        /// <param name="frame">フレーム数.</param>
        /// <param name="action">実行するアクション.</param>
        static public IEnumerator WaitActionWithFrame(int frame, System.Action action)
        {
            // Yields once per frame, so with frame 3 the action runs on the fourth step; zero or
            // negative counts run it on the first step. A null action leaves only the wait.
            for (int i = 0; i < frame; i++)
            {
                yield return null;
            }
            if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// 条件を満たすまで待ってから、関数を呼びます。
        /// </summary>
        /// <returns>The action.</returns>
        /// <param name="func">Func.</param>
        /// <param name="action">Action.</param>
        static public IEnumerator WaitActionWithFunc(Func<bool> func, System.Action action = null)
        {
            // func is checked before each yield, so a condition that is already true runs the
            // action on the first step without waiting a frame.
            while (!func())
            {
                yield return null;
            }
            if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// スリープタイミングを設定します
        /// </summary>
        /// <param name="isNever">常にスリープ状態にしないならfalse.</param>
        static public void SetSleepTimeout(bool isNever)
        {
            // true keeps the screen from sleeping; false hands control back to the device's own
            // sleep setting.
            Screen.sleepTimeout = isNever ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;
        }

        /// <summary>
        /// Prefers the entry already in the battle data; otherwise it copies the master entry from
        /// Context into a new SCObsBD, and returns null when neither source has the id.
        /// </summary>
        static public SCObsBD GetSkillBD(int skillId)
        {
            // BattleBD から検索
            GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
            SCObsBD bd = gm.BattleBD.FindDevilSkill(skillId);
            if (bd == null)
            {
                // The empty copy is made before the master lookup, so a missing id discards it and
                // returns null.
                bd = new SCObsBD();
                SCBD src = Peltevex.Common.Context.FindDevilSkill(skillId);
                if (src == null)
                {
                    return null;
                }
                bd.CopyFrom(src);
            }

            return bd;
        }

        /// <summary>
        /// 発動可能な派生スキルのリストを取得します.
        /// </summary>
        /// <returns>The chain skill list.</returns>
        /// <param name="skill">Skill.</param>
        /// <param name="unit">Unit.</param>
        static public List<SCObsBD> GetChainSkillList(SCObsBD skill, ModelDevil unit)
        {
            // Builds the list of skills to fire: index 0 is always the given skill, followed by at
            // most one chain skill. A null skill gives null, and a skill without active data gives
            // a list holding only itself.
            if (skill == null)
            {
                return null;
            }
            List<SCObsBD> list = new List<SCObsBD>();
            list.Add(skill); // スキル自身をリストに入れる
            if (skill.active == null)
            {
                return list;
            }
            // 派生スキルをスキルデータから確認.
            ObscuredInt chainSkillId = skill.active.next_skill;
            // Both branches add the result of GetChainSkill once; GetChainSkill reads next_skill
            // itself and, when that is not positive, falls back to the unit's level-based chain.
            if (0 < chainSkillId)
            {
                while (0 < chainSkillId)
                {
                    SCObsBD chainSkill = GetChainSkill(skill, unit);
                    if (chainSkill != null)
                    {
                        list.Add(chainSkill);
                    }
                    break;
                }
            }
            else
            {
                // 悪魔から派生スキルを取得できるか確認.
                SCObsBD chainSkill = GetChainSkill(skill, unit);  // 派生スキル.
                if (chainSkill != null)
                {
                    list.Add(chainSkill);
                }
            }
            return list;
        }

        static public List<SCObsBD> GetChainSkillList(int skillId, ModelDevil unit)
        {
            // BattleBD から検索
            GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
            // Same battle-data-first lookup as GetSkillBD, then the list is built from the result.
            SCObsBD bd = gm.BattleBD.FindDevilSkill(skillId);
            if (bd == null)
            {
                bd = new SCObsBD();
                SCBD src = Peltevex.Common.Context.FindDevilSkill(skillId);
                bd.CopyFrom(src);
            }
            return GetChainSkillList(bd, unit);
        }

        /// <summary>
        /// 派生スキルを探します.
        /// </summary>
        /// <returns>The next skill.</returns>
        /// <param name="skill">Skill.</param>
        ///                      <param name="unit">ユニット.</param>
        static public SCObsBD GetChainSkill(SCObsBD skill, ModelDevil unit)
        {
            // 特定の派生スキルに有効
            Func<SCObsBD, SCObsBD> enable = src =>
            {
                // Returns a separate SCObsBD whose active part comes from Clone and has its
                // attribute reset to 0, so the reset is made on the cloned value rather than on
                // bd.active; the other fields are assigned across as they are.
                SCObsBD dest = new SCObsBD();
                dest.active = src.active.Clone();
                dest.passive = src.passive;
                dest.desc = src.desc;
                dest.cap_pt = src.cap_pt;
                dest.max_level = src.max_level;
                dest.id = src.id;
                dest.name = src.name;
                dest.active.attr = 0; // 属性を初期化
                return dest;
            };

            // Chain id resolution: a positive next_skill on the skill wins. Otherwise the unit
            // supplies one through GetSklLvNextSkill, and with no unit or a non-positive id there
            // is no chain skill.
            ObscuredInt chainSkillId = skill.active.next_skill;
            if (chainSkillId <= 0)
            {
                if (unit == null)
                {
                    return null; // 派生スキルが存在しない
                }
                var skillId = unit.GetSklLvNextSkill(skill);
                if (skillId <= 0)
                {
                    return null; // 派生スキルが発生していない
                }
                chainSkillId = skillId;
            }

            // Battle data is searched first; only a miss falls back to a copy of the master entry.
            SCObsBD bd = BattleCommon.Singleton<GameManager>.Instance.BattleBD.FindDevilSkill(chainSkillId);
            if (bd == null)
            {
                SCBD chainSkillBD = Peltevex.Common.Context.FindDevilSkill(chainSkillId);  // 派生スキル.
                if (chainSkillBD != null)
                {
                    bd = new SCObsBD();
                    bd.CopyFrom(chainSkillBD);
                    // In light mode the master copy loses its invoke and world effects, and its
                    // hit effect becomes the first HitPath entry for damage skills or empty
                    // otherwise. Entries found in battle data are left as they are.
                    if (GameManager.IsLightMode && bd != null && bd.active != null)
                    {
                        var a = bd.active;

                        a.invoke_effect = string.Empty;
                        a.world_effect = string.Empty;

                        if (a.IsDamage())
                        {
                            a.hit_effect = Peltevex.Game.Battle.Effect.HitPath[0];
                        }
                        else
                        {
                            a.hit_effect = string.Empty;
                        }
                    }
                }
                else
                {
                    return null;
                }
            }

            if (bd.active == null)
            {
                return null;
            }

            // Chain skills aimed at a single enemy or a single ally are rejected, so only chain
            // skills with other target kinds are returned.
            if (bd.active.target == (int)SCActive.Target.ENEMY_S
             || bd.active.target == (int)SCActive.Target.PARTY_S)
            {
                return null;
            }
            
            return enable.Invoke( bd );
        }

        /// <summary>
        /// オーダーインレイヤーを設定します。
        /// </summary>
        /// <param name="obj">GameObject</param>
        /// <param name="layer">Order in layer</param>
        static public void SetOrderInLayer(GameObject obj, int layer)
        {
            // Only the Renderer on obj itself is changed; children are not visited, and an object
            // without a Renderer is left as is.
            var renderer = obj.GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.sortingOrder = layer;
            }
        }

        static public void SetParticleOrderInLayer(GameObject obj, Const.OrderInLayer orderInLayer)
        {
            // GetComponentsInChildren includes obj itself and, by default, only active children;
            // each particle system's renderer then receives the order through SetOrderInLayer.
            var ps = obj.GetComponentsInChildren<ParticleSystem>();

            foreach (var p in ps)
            {
                BattleCommon.SetOrderInLayer(p.gameObject, (int)orderInLayer);
            }
        }
        
        // 指定対象を狙えるか.
        static public bool IsTargetSingle(int target)
        {
            // True for targets that pick one unit: a single enemy, a single ally or the user
            // itself.
            return (target == (int)SCActive.Target.ENEMY_S) ||
                   (target == (int)SCActive.Target.PARTY_S) ||
                   (target == (int)SCActive.Target.OWN);
        }

        // 全体攻撃.
        static public bool IsTargetAll(SCObsBD skill, bool isRandom = false)
        {
            // A null skill or missing active data counts as not hitting all. With isRandom,
            // random-target skills on either side also count, so ENEMY_R gives true only when
            // isRandom is true.
            if (skill == null || skill.active == null)
            {
                return false;
            }
            int target = skill.active.target;
            if (isRandom == true)
            {
                return (target == (int)SCActive.Target.ENEMY_A) ||
                  (target == (int)SCActive.Target.PARTY_A) ||
                  (target == (int)SCActive.Target.ENEMY_R) ||
                  (target == (int)SCActive.Target.PARTY_R);
            }
            else
            {
                return (target == (int)SCActive.Target.ENEMY_A) ||
                  (target == (int)SCActive.Target.PARTY_A);
            }
        }

        static public void AnalyzeFlagLoop(System.Action<int, int> action, bool isAlmightyEnable = false)
        {
            // Visits indices 1 through 8 and passes each one with its flag from Attribute.toFlag;
            // index 8 is skipped unless isAlmightyEnable is true.
            for (int i = 1; i < 9; i++)
            {
                if (isAlmightyEnable == false && i == 8) // 万能属性を無視する場合は、万能属性は検索しない
                {
                  continue;
                }
                action(i, global::Peltevex.Game.Attribute.toFlag(i));
            }
        }

        /// <summary>
        /// Same walk, but it stops at the first index whose callback returns true and reports true;
        /// false means no callback asked to stop.
        /// </summary>
        static public bool AnalyzeFlagLoop(System.Func<int, int, bool> action, bool isAlmightyEnable = false)
        {
            for (int i = 1; i < 9; i++)
            {
                if (isAlmightyEnable == false && i == 8) // 万能属性を無視する場合は、万能属性は検索しない
                {
                    continue;
                }
                if (action(i, global::Peltevex.Game.Attribute.toFlag(i)))
                {
                    return true; // 終了.
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the member name of a lambda body such as () =&gt; obj.Count, which gives
        /// "Count". A body that is not a member access, such as () =&gt; 1, leaves body null, the
        /// access throws, and the catch returns the literal "Exception".
        /// </summary>
        static public string NameOf<T>(Expression<Func<T>> e)
        {
            try
            {
                MemberExpression body = e.Body as MemberExpression;
                return body.Member.Name;
            }
            catch (System.Exception)
            {
                return "Exception";
            }
        }

        /// <summary>
        /// アンチチートを行うオブジェクトのキーを変更します.
        /// （サーバーから何かを取得するタイミングで行う処理）
        /// </summary>
        static public void ObscuredRandomCryptoKey()
        {
            // Order matters: the current detector is disposed and the DataManager singleton
            // dropped first, then the obscured type keys are replaced, and only afterwards is a
            // new detector prefab created and handed to a DataManager that Instance builds fresh.
            CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector.Dispose();
            BattleCommon.Singleton<DataManager>.Destroy();

            // プレーンデータに対して何もしないため
            Func<int, int, int> randomizer = (int min, int max) =>
            {
                int ret = 0;
                do
                {
                    ret = UnityEngine.Random.Range(min, max);
                } while (ret == 0);

                return ret;
            };

            ObscuredInt.SetNewCryptoKey(randomizer(int.MinValue, int.MaxValue));
            ObscuredShort.SetNewCryptoKey((short)randomizer(short.MinValue, short.MaxValue));
            // The long key is drawn from the int range and widened, so it stays within int bounds.
            ObscuredLong.SetNewCryptoKey((long)randomizer(int.MinValue, int.MaxValue));
            ObscuredFloat.SetNewCryptoKey(randomizer(int.MinValue, int.MaxValue));
            ObscuredDouble.SetNewCryptoKey(randomizer(int.MinValue, int.MaxValue));
            ObscuredBool.SetNewCryptoKey((byte)randomizer(1, 150));
            ObscuredByte.SetNewCryptoKey((byte)randomizer(1, 255));
            ObscuredSByte.SetNewCryptoKey((sbyte)randomizer(sbyte.MinValue, sbyte.MaxValue));

            // ACTの再生成
            GameObject prefab = UnityEngine.Object.Instantiate((UnityEngine.Resources.Load("Prefabs/Cheat/Anti-Cheat Toolkit Detectors"))) as GameObject;
            if (prefab != null)
            {
                var act = prefab.GetComponent<ObscuredCheatingDetector>();
                BattleCommon.Singleton<DataManager>.Instance.SetObscuredDetector(act);
            }
        }

        /// <summary>
        /// 戦闘画面以外のシーンを削除
        /// </summary>
        static public void RemoveOtherScene(Scene scene)
        {
            // Pops scenes one at a time with Back while a back scene exists. It stops as soon as
            // the current scene is one of the seven battle, party or dungeon scenes named below.
            while(TALVORA.Scene.Manager.IsBackScene)
            {
                string name = TALVORA.Scene.Manager.CurrentScene.sceneId.name;

                if("Battle" == name)
                {
                    break;
                }
                else 
                if("Battle.GameOver" == name)
                {
                    break;
                }
                else 
                if ("BattleParkParty" == name)
                {
                    break;
                }
                else
                if ("BattleQuestParty" == name)
                {
                    break;
                }
                else
                if ("BattleSpecialDungeonParty" == name)
                {
                    break;
                }
                else
                if ("Pvp.Briefing" == name)
                {
                    break;
                }
                else
                if ("Dungeon" == name)
                {
                    break;
                }
                else
                {
                    Peltevex.Sys.Scene.Manager.Back();
                }
            }
        }

        /// <summary>
        /// Player side: the battle ends exactly when the player's group is all dead. Enemy side: a
        /// boss with IsBossFollow ends it at once; otherwise a group with survivors does not end
        /// it.
        /// </summary>
        static public bool IsBattleEnd(ModelDevil devil)
        {
            GameManager gm = BattleCommon.Singleton<GameManager>.Instance;
            bool allDead = devil.Group.isAllDead();
            if (devil.IsPlayer)
            {
                return allDead;
            }
            else if (devil.IsBoss && devil.IsBossFollow)
            {
                return true;
            }
            else if (!allDead)
            {
                return false;
            }

            // With every enemy dead, a secret dungeon that has secret data ends only when no more
            // enemies can be added to the group, and any other battle ends only on its last wave,
            // so clearing an earlier wave returns false.
            if ((gm.Model.IsSecretDungeon) && (gm.Data.Secret != null))
            {
                // 隠しダンジョンの場合
                if (!gm.Data.Secret.IsEnemyAddable(devil.Group))
                {
                    return true; // 隠しアイテムボスを倒したので終了
                }
                return false;
            }
            else if (!gm.Model.IsLastWave)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shared do-nothing delegate for callers that must pass an action.
        /// </summary>
        static public System.Action NoneAction = () => { };

        static public class Pref
        {
            /// <summary>
            /// Values travel as int through boxing, so T must be int or an enum whose underlying
            /// type is int; any other T makes the unbox casts throw InvalidCastException.
            /// </summary>
            static public T Int<T>(Peltevex.Common.Static.PrefKey key, T defaultValue)
            {
                return (T)(object)Peltevex.Common.Static.getPrefInt(key, (int)(object)defaultValue);
            }

            static public bool Bool(Peltevex.Common.Static.PrefKey key, bool defaultValue = false)
            {
                return Peltevex.Common.Static.getPrefBool(key, defaultValue);
            }

            /// <summary>
            /// While autoplay is on, this getter and the ones below return fixed values (AI mode,
            /// automatic talk, triple speed) instead of the stored preferences; otherwise each
            /// reads its pref with the given fallback.
            /// </summary>
            static public AutoMode.AutoType AutoType()
            {
                if (Peltevex.Game.AutoPlay.Model.isAutoPlay)
                {
                    return AutoMode.AutoType.AI;
                }
                return Int<AutoMode.AutoType>(Peltevex.Common.Static.PrefKey.QuestAutoModeType, AutoMode.AutoType.Invalid);
            }

            static public AutoMode.TalkAutoType TalkAutoNormal()
            {
                if (Peltevex.Game.AutoPlay.Model.isAutoPlay)
                {
                    return AutoMode.TalkAutoType.Auto;
                }
                return Int<AutoMode.TalkAutoType>(Peltevex.Common.Static.PrefKey.BattleNormalTalkAuto, AutoMode.TalkAutoType.Manual);
            }

            static public AutoMode.TalkAutoType TalkAutoRare()
            {
                if (Peltevex.Game.AutoPlay.Model.isAutoPlay)
                {
                    return AutoMode.TalkAutoType.Auto;
                }
                return Int<AutoMode.TalkAutoType>(Peltevex.Common.Static.PrefKey.BattleRareTalkAuto, AutoMode.TalkAutoType.Manual);
            }

            static public Const.GameSpeed SpeedType()
            {
                if (Peltevex.Game.AutoPlay.Model.isAutoPlay)
                {
                    return Const.GameSpeed.Triple;
                }
                return Int<Const.GameSpeed>(Peltevex.Common.Static.PrefKey.BattleSpeed, Const.GameSpeed.Normal);
            }
        }

        static public class Math
        {
            static public long Min(long l, long r)
            {
                return l < r ? l : r;
            }

            static public long Max(long l, long r)
            {
                return l < r ? r : l;
            }

            static public int Digit(int num)
            {
                // Counts decimal digits through log10: 0 gives 1, 9 gives 1, and 1000 gives 4
                // because log10 is 3.
                return num == 0 ? 1 : (int)Mathf.Log10((float)num) + 1;
            }

            static public int Digit(long num)
            {
                // Divides by 10 until the value drops below 10, so 12345 takes four divisions and
                // gives 5; any value under 10, negatives included, gives 1.
                int digit = 1;
                for (long n = num; n >= 10L; n /= 10L)
                {
                    digit++;
                }
                return digit;
            }
        }

        static public class Random
        {
            static public bool LE(float rhs, bool isDebug = false)
            {
                // rhs is a percentage with two decimal places. Values at or below float epsilon
                // fail outright; otherwise the random value's remainder mod 10000 is compared with
                // rhs × 100, so 12.5 passes when the remainder is 1250 or less.
                if (rhs <= Mathf.Epsilon)
                {
                    return false;
                }
                return Peltevex.Common.RandomWELL.rand() % 10000 <= rhs * 100f;
            }

            static public bool LE_I(int rhs, bool isDebug = false)
            {
                // Zero or negative chances fail without drawing a number; positive ones are passed
                // to RandomWELL.LE.
                if (rhs <= 0)
                {
                    return false;
                }
                return Peltevex.Common.RandomWELL.LE(rhs);
            }
        }

        static public class Flag
        {
            static public bool IsExist<T, V>(T value, V f)
            {
                // Both arguments go through Convert.ToInt64, so enums and integer types can be
                // mixed. A zero value or a zero flag returns false; otherwise any shared bit
                // counts, so value 6 with flag 2 gives true and with flag 1 gives false.
                long v = System.Convert.ToInt64((object)value);
                if (v == 0L)
                {
                    return false;
                }
                long flag = System.Convert.ToInt64((object)f);
                if (flag == 0L)
                {
                    return false;
                }
                return (v & flag) != 0L;
            }
        }

        static public class Camera
        {
            static public string EnemyAllCamera()
            {
                // Picks one of three variants through RandTypeerly and returns its name from
                // CameraTypeName.
                CameraType type = RandType(CameraType.CAM_HIT_MAGIC_EN_ALL, CameraType.CAM_HIT_MAGIC_EN_ALL2, CameraType.CAM_HIT_MAGIC_EN_ALL3);
                return CameraTypeName.@get(type);
            }

            static public string PlayerAllCamera()
            {
                CameraType type = RandType(CameraType.CAM_HIT_MAGIC_PC_ALL, CameraType.CAM_HIT_MAGIC_PC_ALL2, CameraType.CAM_HIT_MAGIC_PC_ALL3);
                return CameraTypeName.@get(type);
            }

            static public CameraType RandType(params CameraType[] variation)
            {
                return variation[Peltevex.Common.RandomWELL.Range(0, variation.Length)];
            }
        }

        static public class Text
        {
            static public string Attr(int attr)
            {
                string key = string.Empty;
                // Only the single-bit values 1 through 128 map to localized text keys; any other
                // value, including 0 or combined flags such as 3, returns the fixed text "なし"
                // without a lookup.
                switch (attr)
                {
                    case 1:
                        key = "devil_skill_attr_phy";
                        break;
                    case 2:
                        key = "devil_skill_attr_fire";
                        break;
                    case 4:
                        key = "devil_skill_attr_ice";
                        break;
                    case 8:
                        key = "devil_skill_attr_elec";
                        break;
                    case 16:
                        key = "devil_skill_attr_force";
                        break;
                    case 32:
                        key = "devil_skill_attr_light";
                        break;
                    case 64:
                        key = "devil_skill_attr_dark";
                        break;
                    case 128:
                        key = "devil_skill_attr_almighty";
                        break;
                    default:
                        return "なし";
                }
                return TALVORA.Text.Manager.GetText(key);
            }

            static public string Target(int target)
            {
                string text = "なし";
                // Target codes 0 through 6 get bracketed display labels; any other code keeps
                // "なし".
                switch (target)
                {
                    case 0:
                        text = "[敵-単体]";
                        break;
                    case 1:
                        text = "[敵-全体]";
                        break;
                    case 2:
                        text = "[敵-ランダム]";
                        break;
                    case 3:
                        text = "[味方-単体]";
                        break;
                    case 4:
                        text = "[味方-全体]";
                        break;
                    case 5:
                        text = "[味方-ランダム]";
                        break;
                    case 6:
                        text = "[自身]";
                        break;
                }
                return text;
            }

            static public string Cost(int cost)
            {
                string text = "なし";
                // Codes 1 and 3 are MP costs and 2 and 4 are HP costs, with the higher code of
                // each pair being the percentage form; other codes give "なし".
                switch (cost)
                {
                    case 1:
                        text = "MP";
                        break;
                    case 3:
                        text = "MP %";
                        break;
                    case 2:
                        text = "HP";
                        break;
                    case 4:
                        text = "HP %";
                        break;
                }
                return text;
            }
        }

        /// <summary>
        /// 時間待機（アニメーションが終了するまで．ちなみにUnityのに継承）
        /// </summary>
        public class WaitForAnimation : CustomYieldInstruction
        {
            /// <summary>
            /// Animator and layer whose current state is watched.
            /// </summary>
            private Animator animator_;
            /// <summary>
            /// Hash of the state seen on the first real check; 0 means it has not been recorded
            /// yet.
            /// </summary>
            private int lastStateHash_;
            private int layerNo_;
            /// <summary>
            /// Set by Init, so the first keepWaiting call only returns true and gives the animator
            /// one frame before the state is recorded.
            /// </summary>
            private bool isInitFrameWait;

            public WaitForAnimation(Animator animator, int layerNo)
            {
                Init(animator, layerNo);
            }

            // 待機継続.
            public override bool keepWaiting
            {
                get
                {
                    // Sequence per frame: the first call always keeps waiting, and the next one
                    // records the current state. From then on waiting stops when the layer leaves
                    // that state or its normalized time reaches 1, so a looping state ends after
                    // its first pass.
                    if (isInitFrameWait)
                    {
                        isInitFrameWait = false;
                        return true;
                    }
                    if (lastStateHash_ == 0)
                    {
                        // 現在のStateを取得
                        lastStateHash_ = animator_.GetCurrentAnimatorStateInfo(layerNo_).fullPathHash;
                    }
                    var info = animator_.GetCurrentAnimatorStateInfo(layerNo_);
                    return ((info.fullPathHash == lastStateHash_) && (info.normalizedTime < 1.0f));
                }
            }

            // 初期化
            private void Init(Animator animator, int layerNo)
            {
                isInitFrameWait = true;
                animator_ = animator;
                layerNo_ = layerNo;
            }
        }

        /// <summary>
        /// 第一引数の値を第二引数で上書きしたいとき（C++でいうpairクラス．ソートに向いてない）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        public class Tuple<T, U>
        {
            /// <summary>
            /// Mutable pair with public settable values; it defines no equality or ordering of its
            /// own.
            /// </summary>
            public T V1
            {
                get;
                set;
            }

            public U V2
            {
                get;
                set;
            }
        }
    }

    /// <summary>
    /// Base for deferred calls: Call does nothing here, while the Functor subclasses store an
    /// action with its arguments and invoke it on Call.
    /// </summary>
    public class FunctorBase
    {
        public virtual void Call()
        {
        }
    }

    class Functor : FunctorBase
    {
        private System.Action action_;
        public Functor(System.Action action)
        {
            action_ = action;
        }
        public override void Call()
        {
            action_();
        }
    }

    class Functor<Param1> : FunctorBase
    {
        /// <summary>
        /// Arguments are stored at construction, so Call passes the values fixed when the functor
        /// was built.
        /// </summary>
        private Param1 param1_;
        private System.Action<Param1> action_;
        public Functor(Param1 param1, System.Action<Param1> action)
        {
            param1_ = param1;
            action_ = action;
        }
        public override void Call()
        {
            action_(param1_);
        }
    }
    class Functor<Param1, Param2> : FunctorBase
    {
        private Param1 param1_;
        private Param2 param2_;
        private System.Action<Param1, Param2> action_;
        public Functor(Param1 param1, Param2 param2, System.Action<Param1, Param2> action)
        {
            param1_ = param1;
            param2_ = param2;
            action_ = action;
        }
        public override void Call()
        {
            action_(param1_, param2_);
        }
    }

    class Functor<Param1, Param2, Param3> : FunctorBase
    {
        private Param1 param1_;
        private Param2 param2_;
        private Param3 param3_;
        private System.Action<Param1, Param2, Param3> action_;
        public Functor(Param1 param1, Param2 param2, Param3 param3, System.Action<Param1, Param2, Param3> action)
        {
            param1_ = param1;
            param2_ = param2;
            param3_ = param3;
            action_ = action;
        }
        public override void Call()
        {
            action_(param1_, param2_, param3_);
        }
    }
}

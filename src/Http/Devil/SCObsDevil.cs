/*
 * Holds a devil's stats, skills and attached magatama, with most numeric fields kept in the
 * anti-cheat library's Obscured wrapper types, and fills them from a JSON token stream. The Reader
 * constructor walks the object's keys and hands each one to __parseResponse, which reads or skips
 * the value and builds nested SCSkill and SCObsMagatama objects from the same reader. The other
 * methods move data between forms: clone and copyTo(SCObsDevil) make a shallow copy,
 * copyTo(SCDevil) and copyFrom(SCDevil) convert to and from SCDevil, and createFrom seeds a
 * level-1 devil from an SCBD record, which BD looks up again by id.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using TALVORA.Common.Json;
using System;
using System.Collections.Generic;
using System.Text;

namespace Peltevex.Http.Devil
{

    /**
     * 守護魔情報(obsucure版)
     */
    public class SCObsDevil
    {
        /// <summary>
        /// Key used by BD; it is set from the wire, from SCBD.id in createFrom, or from SCDevil.id
        /// in copyFrom.
        /// </summary>
        public ObscuredInt id;
        /// <summary>
        /// createFrom sets this to 0; parsing and copyFrom supply the real value.
        /// </summary>
        public ObscuredLong uniq;
        /// <summary>
        /// rarity is a plain int, unlike most stats around it, so no copy method wraps or unwraps
        /// it.
        /// </summary>
        public int rarity;
        public ObscuredInt hp;
        /// <summary>
        /// createFrom sets hp and hpmx both to SCBD.hp_max, so a freshly seeded devil starts at
        /// full HP; mp and mpmx follow the same rule with mp_max.
        /// </summary>
        public ObscuredInt hpmx;
        /// <summary>
        /// Only parsing and the two copyTo methods fill this; createFrom and copyFrom leave
        /// whatever value it already had.
        /// </summary>
        public ObscuredInt hptotal;
        public ObscuredInt mp;
        public ObscuredInt mpmx;
        public ObscuredInt str;
        public ObscuredInt mag;
        public ObscuredInt vit;
        public ObscuredInt agi;
        public ObscuredInt luk;
        public ObscuredInt wk;
        public ObscuredInt st;
        public ObscuredInt av;
        public ObscuredInt rp;
        public ObscuredInt dr;
        public ObscuredInt patk;
        public ObscuredInt pdef;
        public ObscuredInt matk;
        public ObscuredInt mdef;
        /// <summary>
        /// May hold null entries for JSON nulls. copyTo(SCObsDevil), copyTo(SCDevil) and copyFrom
        /// all share this array by reference, while createFrom builds a new one.
        /// </summary>
        public Peltevex.Http.DevilSkill.SCSkill[] skl;
        public ObscuredInt lv;
        public int exp;
        public int spt;
        public ObscuredBool is_awk;
        public bool is_new;
        public bool is_bos;
        /// <summary>
        /// May hold nulls for JSON nulls. copyTo(SCObsDevil) shares the array, while
        /// copyTo(SCDevil) and copyFrom rebuild it element by element.
        /// </summary>
        public Peltevex.Http.Magatama.SCObsMagatama[] mgtms;
        public int anlz;
        public int hp_bns;
        public int patk_bns;
        public int pdef_bns;
        public int matk_bns;
        public int mdef_bns;
        public bool is_lck;
        public int arc;

        /// <summary>
        /// Leaves every field at its default; clone uses it before copyTo fills the fields, and
        /// createFrom or copyFrom can fill an instance built this way.
        /// </summary>
        public SCObsDevil()
        {
        }

        /// <summary>
        /// With a null reader every field keeps its default. Otherwise tokens are read in turn:
        /// ObjectBegin is skipped, ObjectEnd ends the loop, and any other token is taken as a key
        /// whose value __parseResponse consumes. Skipping ObjectBegin lets this constructor work
        /// both at the top of a document and for array elements, where the enclosing loop has
        /// already read the element's opening token.
        /// </summary>
        public SCObsDevil(Reader __reader)
        {
            if (__reader == null)
            {
                return;
            }
            for(;;)
            {
                Token t = __reader.GetToken();
                if (t.type == Token.Type.ObjectBegin)
                {
                    continue;
                }
                if (t.type == Token.Type.ObjectEnd)
                {
                    break;
                }
                // The key's value is still unread here, so each branch of __parseResponse must
                // consume exactly one value, or the next token read above is not a key.
                __parseResponse(t.GetString(), __reader);
            }
        }        
        /// <summary>
        /// Reads one value for the given key into its field and wraps ints, longs and bools in
        /// Obscured types where the field needs them. It is virtual, so a subclass can add keys.
        /// Any key that is not listed goes to SkipValue, which keeps the reader aligned on the next
        /// key.
        /// </summary>
        protected virtual void __parseResponse(string __key, Reader __reader)
        {
            switch (__key)
            {
                case "id": // u4.
                    // The cast wraps the plain parsed int in an ObscuredInt; the same pattern
                    // repeats for each Obscured field below.
                    id = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "uniq": // u8.
                    uniq = (ObscuredLong)__reader.GetToken().Long;
                    break;
                case "rarity": // u4.
                    rarity = __reader.GetToken().Int;
                    break;
                case "hp": // u4.
                    hp = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "hpmx": // u4.
                    hpmx = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "hptotal": // u4.
                    hptotal = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "mp": // u4.
                    mp = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "mpmx": // u4.
                    mpmx = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "str": // u4.
                    str = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "mag": // u4.
                    mag = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "vit": // u4.
                    vit = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "agi": // u4.
                    agi = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "luk": // u4.
                    luk = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "wk": // u4.
                    wk = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "st": // u4.
                    st = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "av": // u4.
                    av = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "rp": // u4.
                    rp = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "dr": // u4.
                    dr = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "patk": // u4.
                    patk = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "pdef": // u4.
                    pdef = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "matk": // u4.
                    matk = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "mdef": // u4.
                    mdef = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "skl":
                    { // u4 [].
                        // The first token decides the shape. ArrayEnd or None stops at once,
                        // ArrayBegin starts the element loop, and any other token, such as a JSON
                        // null, leaves skl as it was.
                        Token t = __reader.GetToken();

                        if (t.type == Token.Type.ArrayEnd) break;
                        if (t.type == Token.Type.None) break;

                        if (t.type == Token.Type.ArrayBegin)
                        {				
                            List<Peltevex.Http.DevilSkill.SCSkill> __list = new List<Peltevex.Http.DevilSkill.SCSkill>();
                            for(;;)
                            {
                                // For an object element this reads its opening token, so
                                // SCSkill(__reader) starts just after it; for a JSON null this
                                // token is the whole value.
                                t = __reader.GetToken();

                                if (t.type == Token.Type.ArrayEnd)
                                {
                                    break;
                                }
                                if (t.type == Token.Type.None)
                                {
                                    break;
                                }

                                if (t.type == Token.Type.Null)
                                {
                                    // JSON nulls become null slots, so the array keeps the
                                    // source's length and positions; [{...}, null] gives two
                                    // entries, and the second is null.
                                    __list.Add(null);
                                    continue;
                                }
							
                                __list.Add(new Peltevex.Http.DevilSkill.SCSkill(__reader));
                            }					
                            // This is reached only after ArrayBegin, so an empty [] still replaces
                            // skl with a zero-length array. A None token inside the loop also
                            // lands here and keeps whatever was collected.
                            skl = __list.ToArray();
                        }
            		}
                    break;
                case "lv": // u4.
                    lv = (ObscuredInt)__reader.GetToken().Int;
                    break;
                case "exp": // u4.
                    exp = __reader.GetToken().Int;
                    break;
                case "spt": // u4.
                    spt = __reader.GetToken().Int;
                    break;
                case "is_awk": // boolean.
                    is_awk = (ObscuredBool)__reader.GetToken().Bool;
                    break;
                case "is_new": // boolean.
                    is_new = __reader.GetToken().Bool;
                    break;
                case "is_bos": // boolean.
                    is_bos = __reader.GetToken().Bool;
                    break;
                case "mgtms":
                    { // u4 [].
                        // This uses the same array rules as skl and builds SCObsMagatama elements.
                        Token t = __reader.GetToken();

                        if (t.type == Token.Type.ArrayEnd) break;
                        if (t.type == Token.Type.None) break;

                        if (t.type == Token.Type.ArrayBegin)
                        {				
                            List<Peltevex.Http.Magatama.SCObsMagatama> __list = new List<Peltevex.Http.Magatama.SCObsMagatama>();
                            for(;;)
                            {
                                t = __reader.GetToken();

                                if (t.type == Token.Type.ArrayEnd)
                                {
                                    break;
                                }
                                if (t.type == Token.Type.None)
                                {
                                    break;
                                }

                                if (t.type == Token.Type.Null)
                                {
                                    __list.Add(null);
                                    continue;
                                }
							
                                __list.Add(new Peltevex.Http.Magatama.SCObsMagatama(__reader));
                            }					
                            mgtms = __list.ToArray();
                        }
            		}
                    break;
                case "anlz": // u4.
                    anlz = __reader.GetToken().Int;
                    break;
                case "hp_bns": // u4.
                    hp_bns = __reader.GetToken().Int;
                    break;
                case "patk_bns": // u4.
                    patk_bns = __reader.GetToken().Int;
                    break;
                case "pdef_bns": // u4.
                    pdef_bns = __reader.GetToken().Int;
                    break;
                case "matk_bns": // u4.
                    matk_bns = __reader.GetToken().Int;
                    break;
                case "mdef_bns": // u4.
                    mdef_bns = __reader.GetToken().Int;
                    break;
                case "is_lck": // boolean.
                    is_lck = __reader.GetToken().Bool;
                    break;
                case "arc": // u4.
                    arc = __reader.GetToken().Int;
                    break;
                default:
                    __reader.SkipValue();
                    break;
            }
        }

        /// <summary>
        /// The result of the virtual clone is cast with as, so this returns null rather than
        /// throwing when T does not match. The base clone builds a plain SCObsDevil, so asking for
        /// a subclass type gives null unless that subclass overrides clone.
        /// </summary>
        public T clone<T>() where T : class
        {
            return clone() as T;
        }

        public virtual SCObsDevil clone()
        {
            // The fields come from copyTo, so the copy shares the skl and mgtms arrays with this
            // instance.
            SCObsDevil d = new SCObsDevil();
            copyTo(d);
            return d;
        }

        /// <summary>コピーします。</summary>
        public void copyTo(SCObsDevil devil)
        {
            // Copies every field one by one. skl and mgtms are copied as array references, so a
            // change to an element made through either object shows in both; a null target throws.
            devil.uniq    = this.uniq;
            devil.id      = this.id;
            devil.lv      = this.lv;
            devil.rarity  = this.rarity;
            devil.hp      = this.hp;
            devil.hpmx    = this.hpmx;
            devil.mp      = this.mp;
            devil.mpmx    = this.mpmx;
            devil.str     = this.str;
            devil.mag     = this.mag;
            devil.vit     = this.vit;
            devil.agi     = this.agi;
            devil.luk     = this.luk;
            devil.patk    = this.patk;
            devil.pdef    = this.pdef;
            devil.matk    = this.matk;
            devil.mdef    = this.mdef;
            devil.wk      = this.wk;
            devil.st      = this.st;
            devil.av      = this.av;
            devil.rp      = this.rp;
            devil.dr      = this.dr;
            devil.skl     = this.skl;
            devil.exp     = this.exp;
            devil.spt     = this.spt;
            devil.is_awk  = this.is_awk;
            devil.mgtms   = this.mgtms;
            devil.hptotal = this.hptotal;
            devil.is_new  = this.is_new;
            devil.is_bos  = this.is_bos;
            devil.anlz    = this.anlz;
            devil.hp_bns  = this.hp_bns;
            devil.patk_bns = this.patk_bns;
            devil.pdef_bns = this.pdef_bns;
            devil.matk_bns = this.matk_bns;
            devil.mdef_bns = this.mdef_bns;
            devil.is_lck  = this.is_lck;
            devil.arc     = this.arc;
        }
        /// <summary>
        /// Converts into SCDevil field by field. skl is shared by reference, but mgtms is rebuilt
        /// as new SCMagatama objects.
        /// </summary>
        public void copyTo(SCDevil devil)
        {
            devil.id      = this.id;
            devil.uniq    = this.uniq;
            devil.rarity  = this.rarity;
            devil.hp      = this.hp;
            devil.hpmx    = this.hpmx;
            devil.hptotal = this.hptotal;
            devil.mp      = this.mp;
            devil.mpmx    = this.mpmx;
            devil.str     = this.str;
            devil.mag     = this.mag;
            devil.vit     = this.vit;
            devil.agi     = this.agi;
            devil.luk     = this.luk;
            devil.wk      = this.wk;
            devil.st      = this.st;
            devil.av      = this.av;
            devil.rp      = this.rp;
            devil.dr      = this.dr;
            devil.patk    = this.patk;
            devil.pdef    = this.pdef;
            devil.matk    = this.matk;
            devil.mdef    = this.mdef;
            devil.skl     = this.skl;
            devil.lv      = this.lv;
            devil.exp     = this.exp;
            devil.spt     = this.spt;
            devil.is_awk  = this.is_awk;
            devil.is_new  = this.is_new;
            devil.is_bos  = this.is_bos;
            // When this.mgtms is null or empty, the target's mgtms is not touched and keeps any
            // earlier value. Otherwise every element must be non-null, since its own copyTo is
            // called; for three magatama the target gets a new three-slot array filled from index
            // 0 to 2.
            if (this.mgtms != null && this.mgtms.Length > 0)
            {
                devil.mgtms = new Peltevex.Http.Magatama.SCMagatama[this.mgtms.Length];
                for(int mgtms_id = 0; mgtms_id < this.mgtms.Length; ++mgtms_id)
                {
                    devil.mgtms[mgtms_id] = new Peltevex.Http.Magatama.SCMagatama();
                    this.mgtms[mgtms_id].copyTo(devil.mgtms[mgtms_id]);
                }
            }
            devil.anlz  = this.anlz;
            devil.hp_bns  = this.hp_bns;
            devil.patk_bns  = this.patk_bns;
            devil.pdef_bns  = this.pdef_bns;
            devil.matk_bns  = this.matk_bns;
            devil.mdef_bns  = this.mdef_bns;
            devil.is_lck  = this.is_lck;
            devil.arc  = this.arc;
        }

        /// <summary>インスタンスを生成する</summary>
        public void createFrom(SCBD scbd)
        {
            // Seeds a level-1 devil from an SCBD record: uniq becomes 0, lv becomes 1, hp and mp
            // start at their maximums, and the remaining stats are copied across under new names,
            // such as phy_atk to patk and weak to wk. hptotal, exp, spt, is_awk, mgtms and the
            // other flags and bonuses are not touched.
            this.uniq   = 0;
            this.id     = (ObscuredInt)scbd.id;
            this.lv     = 1;
            this.rarity = scbd.rarity;
            this.hp     = (ObscuredInt)scbd.hp_max;
            this.hpmx   = (ObscuredInt)scbd.hp_max;
            this.mp     = (ObscuredInt)scbd.mp_max;
            this.mpmx   = (ObscuredInt)scbd.mp_max;
            this.str    = (ObscuredInt)scbd.str;
            this.mag    = (ObscuredInt)scbd.mag;
            this.vit    = (ObscuredInt)scbd.vit;
            this.agi    = (ObscuredInt)scbd.agi;
            this.luk    = (ObscuredInt)scbd.luk;
            this.patk   = (ObscuredInt)scbd.phy_atk;
            this.pdef   = (ObscuredInt)scbd.phy_def;
            this.matk   = (ObscuredInt)scbd.mag_atk;
            this.mdef   = (ObscuredInt)scbd.mag_def;
            this.wk     = (ObscuredInt)scbd.weak;
            this.st     = (ObscuredInt)scbd.strong;
            this.av     = (ObscuredInt)scbd.avoid;
            this.rp     = (ObscuredInt)scbd.repel;
            this.dr     = (ObscuredInt)scbd.drain;
            // scbd.skl must be non-null. Each entry becomes a new SCSkill with the same id and lv
            // 1, so a record listing three skills yields three level-1 skills in the same order.
            this.skl    = new Peltevex.Http.DevilSkill.SCSkill[scbd.skl.Length];
            for(int i = 0; i < this.skl.Length; ++i)
            {
                this.skl[i] = new Peltevex.Http.DevilSkill.SCSkill();
                this.skl[i].id = scbd.skl[i].id;
                this.skl[i].lv = 1;
            }
        }

        /// <summary>インスタンスを生成する</summary>
        public void copyFrom(SCDevil devil)
        {
            // Converts back from SCDevil and wraps the values in Obscured types. It does not
            // assign hptotal, is_new, is_bos, anlz, the *_bns bonuses or is_lck, so those keep
            // their current values.
            this.uniq   = (ObscuredLong)devil.uniq;
            this.id     = (ObscuredInt)devil.id;
            this.lv     = (ObscuredInt)devil.lv;
            this.rarity = devil.rarity;
            this.hp     = (ObscuredInt)devil.hp;
            this.hpmx   = (ObscuredInt)devil.hpmx;
            this.mp     = (ObscuredInt)devil.mp;
            this.mpmx   = (ObscuredInt)devil.mpmx;
            this.str    = (ObscuredInt)devil.str;
            this.mag    = (ObscuredInt)devil.mag;
            this.vit    = (ObscuredInt)devil.vit;
            this.agi    = (ObscuredInt)devil.agi;
            this.luk    = (ObscuredInt)devil.luk;
            this.patk   = (ObscuredInt)devil.patk;
            this.pdef   = (ObscuredInt)devil.pdef;
            this.matk   = (ObscuredInt)devil.matk;
            this.mdef   = (ObscuredInt)devil.mdef;
            this.wk     = (ObscuredInt)devil.wk;
            this.st     = (ObscuredInt)devil.st;
            this.av     = (ObscuredInt)devil.av;
            this.rp     = (ObscuredInt)devil.rp;
            this.dr     = (ObscuredInt)devil.dr;
            // skl is shared with the source rather than rebuilt, unlike mgtms below.
            this.skl    = devil.skl;
            this.exp    = devil.exp;
            this.spt    = devil.spt;
            this.is_awk = (ObscuredBool)devil.is_awk;
            // A null or empty source leaves this.mgtms unchanged. Otherwise this.mgtms is replaced
            // by a new array whose elements are filled through SCObsMagatama.copyFrom.
            if (devil.mgtms != null && devil.mgtms.Length > 0)
            {
                this.mgtms = new Peltevex.Http.Magatama.SCObsMagatama[devil.mgtms.Length];
                for(int mgtms_id = 0; mgtms_id < devil.mgtms.Length; ++mgtms_id)
                {
                    this.mgtms[mgtms_id] = new Peltevex.Http.Magatama.SCObsMagatama();
                    this.mgtms[mgtms_id].copyFrom(devil.mgtms[mgtms_id]);

                }
            }
            this.arc = devil.arc;
        }
        
        /// <summary>マスタデータ</summary>
        public SCBD BD
        {
            // Looks the record up by id through Context.FindDevil on every access; nothing is
            // cached, so the result follows any later change to id.
            get { return Peltevex.Common.Context.FindDevil(id); }
        }
    }
}

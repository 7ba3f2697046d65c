/*
 * Holds the options for one scene transition: return behaviour, stack clearing, animation flags,
 * an argument and collected results.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TALVORA.Scene {
    public class Attribute {
        /// <summary>
        /// Each preset builds a new instance on every access, so a caller may change its fields
        /// without affecting later uses.
        /// </summary>
        static public Attribute NoReturn { get{ return new Attribute{}; } }
        static public Attribute Backable { get{ return new Attribute{ backable = true }; } }
        /// <summary>
        /// Starts from the matching preset and turns off both the current scene's end animation and
        /// the next scene's start animation.
        /// </summary>
        static public Attribute NoReturnNoAnim { get{ var a = NoReturn; a.currentEndAnim = false; a.nextStartAnim = false; return a; } }
        static public Attribute BackableNoAnim { get{ var a = Backable; a.currentEndAnim = false; a.nextStartAnim = false; return a; } }

        public bool unload = false;
        public bool backable = false;
        public bool clearStack = false;
        public object arg = null;
        public Base scene = null;
        public SceneID backID = null;
        public ITransition transition = null;
        public bool currentEndAnim = true;
        public bool nextStartAnim = true;

        public Dictionary<SceneID, object> result = new Dictionary<SceneID, object>();
    }
}

/*
 * Generic bases let a UI class T be created with one, two or three setup arguments. Each static
 * Create builds the instance through the inherited DoCreate under the given root, then passes the
 * arguments to the subclass's Setup before returning it, so callers get a configured object. The
 * self-referencing constraint lets Create return the concrete subclass type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Battle.UI
{
  public abstract class Base<T, Arg1> : UIBase<T> where T : Base<T, Arg1>
  {
    public static T Create(Transform root, Arg1 arg1)
    {
      T ui = DoCreate(root);
      ui.Setup(arg1);
      return ui;
    }

    protected abstract void Setup(Arg1 arg1);
  }
  public abstract class Base<T, Arg1, Arg2> : UIBase<T> where T : Base<T, Arg1, Arg2>
  {
    public static T Create(Transform root, Arg1 arg1, Arg2 arg2)
    {
      T ui = DoCreate(root);
      ui.Setup(arg1, arg2);
      return ui;
    }

    protected abstract void Setup(Arg1 arg1, Arg2 arg2);
  }
  public abstract class Base<T, Arg1, Arg2, Arg3> : UIBase<T> where T : Base<T, Arg1, Arg2, Arg3>
  {
    public static T Create(Transform root, Arg1 arg1, Arg2 arg2, Arg3 arg3)
    {
      T ui = DoCreate(root);
      ui.Setup(arg1, arg2, arg3);
      return ui;
    }

    protected abstract void Setup(Arg1 arg1, Arg2 arg2, Arg3 arg3);
  }

}

// Stand-in for DOTween's inner namespaces (DG.Tweening.Core, DG.Tweening.Plugins.Core.PathCore):
// the getter/setter delegates DOTween.To takes, and placeholders so the game's imports resolve.
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
    }
}

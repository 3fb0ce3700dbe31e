// Stand-in for DOTween's inner namespaces (DG.Tweening.Core, DG.Tweening.Plugins.Core.PathCore):
// the getter/setter delegates DOTween.To takes, and a placeholder so the game's path import resolves.
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
    }
}

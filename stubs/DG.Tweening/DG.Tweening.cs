// Stand-in for the DOTween tweening library: the scripts import its namespace but call nothing in
// it. A namespace is seen from another assembly only through a type, hence the one below.
namespace DG.Tweening
{
    internal static class Tweening
    {
    }
}

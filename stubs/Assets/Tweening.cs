// Stand-in for the DOTween asset: only the callback type that DotTweenMN takes.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}

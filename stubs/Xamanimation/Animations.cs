// Stands in for Xamanimation's StoryBoard and TranslateToAnimation: they move their target (no tweening).
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamanimation
{
    public abstract class AnimationBase : BindableObject
    {
        public VisualElement Target { get; set; }

        /// <summary>Milliseconds; accepted for the XAML, the stand-in moves the target at once.</summary>
        public uint Duration { get; set; } = 1000;

        public Task Begin() => BeginOn(Target);

        internal abstract Task BeginOn(VisualElement target);
    }

    public class TranslateToAnimation : AnimationBase
    {
        public double TranslateX { get; set; }

        public double TranslateY { get; set; }

        internal override Task BeginOn(VisualElement target)
        {
            if (target != null)
            {
                target.TranslationX = TranslateX;
                target.TranslationY = TranslateY;
            }
            return Task.CompletedTask;
        }
    }

    /// <summary>Runs its animations one after another, on their own Target or else the StoryBoard's.</summary>
    [ContentProperty(nameof(Animations))]
    public class StoryBoard : AnimationBase
    {
        public List<AnimationBase> Animations { get; } = new List<AnimationBase>();

        internal override async Task BeginOn(VisualElement target)
        {
            foreach (var animation in Animations)
                await animation.BeginOn(animation.Target ?? target);
        }
    }
}

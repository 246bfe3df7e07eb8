// Stands in for Xamanimation's BeginAnimation: a trigger action that starts an animation.
using Xamarin.Forms;

namespace Xamanimation
{
    public class BeginAnimation : TriggerAction<VisualElement>
    {
        public AnimationBase Animation { get; set; }

        protected override async void Invoke(VisualElement sender)
        {
            if (Animation != null)
                await Animation.Begin();
        }
    }
}

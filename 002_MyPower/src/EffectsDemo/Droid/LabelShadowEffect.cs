using Android.Graphics;
using Android.Widget;
using System;
using System.Linq;
using Xamarin.Forms.Platform.Android;
using LabelEffects;

namespace EffectsDemo.Droid
{
    /// <summary>
    /// Reads the shadow settings from the element's ShadowEffect.
    /// </summary>
    public class LabelShadowEffect : PlatformEffect
    {
        /// <summary>
        /// Calls when the effect is attached to a control
        /// </summary>
        protected override void OnAttached()
        {
            // Any exception here is swallowed, so a failed attach leaves the label unchanged.
            try
            {
                var control = Control as TextView;
                // Null when the element carries no ShadowEffect, in which case nothing is read.
                var effect = Element.Effects.FirstOrDefault(e => e is ShadowEffect) as ShadowEffect;

                if (effect != null)
                {
                    var radius = effect.Radius;
                    var distanceX = effect.DistanceX;
                    var distanceY = effect.DistanceY;
                    var color = effect.Color.ToAndroid();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Calls when the effect is detached from a control
        /// </summary>
        protected override void OnDetached()
        {
        }
    }
}

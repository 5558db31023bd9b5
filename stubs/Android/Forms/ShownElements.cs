// Stand-in of the renderers that Xamarin.Forms' Android platform makes when it shows a page: each
// element of a shown page gets the renderer the app exports for it, and the effects of an element
// without one attach to a plain native view (a TextView for a label).
using System.Runtime.CompilerServices;
using View = Android.Views.View;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace StandIn
{
    static class ShownElements
    {
        [ModuleInitializer]
        internal static void Hook() => FormsPlatform.Shown += Render;

        static void Render(Element element)
        {
            if (element is VisualElement visual && Platform.GetRenderer(visual) == null)
            {
                IVisualElementRenderer renderer = Platform.CreateRendererWithContext(visual, Forms.Context);
                if (renderer != null)
                {
                    Platform.SetRenderer(visual, renderer);
                    return;
                }
            }
            if (element.Effects.Count > 0 && element.EffectControlProvider == null)
                element.EffectControlProvider = new NativeView(element is Label ? new TextView(Forms.Context) : new View(Forms.Context));
        }

        sealed class NativeView : IEffectControlProvider
        {
            readonly View view;

            public NativeView(View view)
            {
                this.view = view;
            }

            public void RegisterEffect(Effect effect)
            {
                if (effect is PlatformEffect platformEffect) platformEffect.SetControl(view);
            }
        }
    }
}

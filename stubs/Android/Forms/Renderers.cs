// Stand-in of Xamarin.Forms' Android renderers and effects: a renderer is the native view group
// of a Forms element (made by Platform.CreateRendererWithContext from the app's exported
// renderers); the element's effects attach to the renderer's native control.
using System;
using Android.Content;
using Xamarin.Forms.Internals;
using AView = global::Android.Views.View;
using AViewGroup = global::Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    public partial interface IVisualElementRenderer : IRegisterable
    {
        void SetElement(VisualElement element);
    }

    public partial class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement NewElement { get; }
        public TElement OldElement { get; }
    }

    public abstract partial class PlatformEffect : PlatformEffect<AViewGroup, AView>
    {
    }

    public abstract partial class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer, IEffectControlProvider
        where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            TElement old = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
            if (old != null) old.EffectControlProvider = null;
            element.EffectControlProvider = this;
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect) OnRegisterEffect(platformEffect);
        }

        protected virtual void OnRegisterEffect(PlatformEffect effect)
        {
            effect.SetContainer(this);
            effect.SetControl(this);
        }
    }

    public abstract partial class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control) => Control = control;

        protected override void OnRegisterEffect(PlatformEffect effect)
        {
            effect.SetContainer(this);
            effect.SetControl(Control);
        }
    }

    public partial class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        [Obsolete("Use WebViewRenderer(Context)")]
        public WebViewRenderer() : base(Forms.Context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            // Only a bare WebView is made here, whereas the Android renderer also sets its clients
            // and settings and loads the element's source.
            if (Control == null) SetNativeControl(new global::Android.Webkit.WebView(Context));
        }
    }

    public partial class ButtonRenderer : VisualElementRenderer<Button>
    {
        /// <summary>
        /// No native button is made here, unlike the Android renderer, whose control is a native
        /// button.
        /// </summary>
        public ButtonRenderer(Context context) : base(context)
        {
        }
    }

    public static partial class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            new global::Android.Graphics.Color((byte)(255 * self.A) << 24 | (byte)(255 * self.R) << 16 | (byte)(255 * self.G) << 8 | (byte)(255 * self.B));
    }

    public static partial class Platform
    {
        public static readonly BindableProperty RendererProperty =
            BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);

        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);

        /// <summary>The app's exported renderer for the element, or null when it exports none.</summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            Type type = Registrar.Registered.GetHandlerType(element.GetType());
            // This gives null where the Android platform would fall back to its default renderer.
            if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type)) return null;
            var renderer = (IVisualElementRenderer)(type.GetConstructor(new[] { typeof(Context) }) != null
                ? Activator.CreateInstance(type, context) : Activator.CreateInstance(type));
            renderer.SetElement(element);
            return renderer;
        }
    }
}

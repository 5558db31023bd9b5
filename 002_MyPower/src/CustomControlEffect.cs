using Xamarin.Forms;
using EffectsDemo.Droid;

[assembly: ResolutionGroupName("MyExams")]
[assembly: ExportEffect(typeof(LabelShadowEffect), "LabelShadowEffect")]

/*
 * Resolves the platform effect registered under the name Example.UnderlineEffect.
 */
using Xamarin.Forms;

namespace MyPower
{
    public class UnderlineEffect : RoutingEffect
    {
        public const string EffectNamespace = "Example";
        public UnderlineEffect() : base($"{EffectNamespace}.{nameof(UnderlineEffect)}")
        {
        }
    }
}

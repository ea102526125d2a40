/*
 * XAML markup extension that turns a MaterialColorEnum value into a Forms Color by converting it
 * to a hex string through MaterialHelper.
 */
using System;
using Mobile.Core.Views.Materials;
using LannoTix.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Extensions
{

    /// <summary>
    /// ContentProperty lets XAML pass Color directly as the extension's argument.
    /// </summary>
    [ContentProperty(nameof(Color))]
    public class MaterialExtension : IMarkupExtension<Color>, IMarkupExtension
    {
        public MaterialColorEnum Color { get; set; }

        public Color ProvideValue(IServiceProvider serviceProvider)
        {
            return Xamarin.Forms.Color.FromHex(MaterialHelper.EnumToString(Color));
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}

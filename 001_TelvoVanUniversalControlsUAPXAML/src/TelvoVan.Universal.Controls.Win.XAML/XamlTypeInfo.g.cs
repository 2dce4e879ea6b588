using System;
using Windows.UI.Xaml.Markup;

namespace TelvoVan.Universal.Controls.Win.XAML.TelvoVan_Universal_Controls_Win_XAML_XamlTypeInfo
{
    /// <summary>
    /// Metadata provider of this library's XAML types, for the XAML of the apps that use it
    /// </summary>
    public sealed class XamlMetaDataProvider : IXamlMetadataProvider
    {
        public IXamlType GetXamlType(Type type)
        {
            return type == typeof(AdControl) ? new XamlType(type) : null;
        }

        public IXamlType GetXamlType(string fullName)
        {
            return fullName == typeof(AdControl).FullName ? new XamlType(typeof(AdControl)) : null;
        }

        private sealed class XamlType : IXamlType
        {
            public XamlType(Type type)
            {
                this.UnderlyingType = type;
            }

            public string FullName { get { return this.UnderlyingType.FullName; } }
            public Type UnderlyingType { get; private set; }
            public bool IsConstructible { get { return true; } }
        }
    }
}

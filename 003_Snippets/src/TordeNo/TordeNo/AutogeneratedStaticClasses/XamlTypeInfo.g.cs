namespace TordeNo.xamlMG_WNB_XamlTypeInfo
{
    using System;

    /// <summary>
    /// XAML type of a framework type: known by name, not created through this provider
    /// </summary>
    internal class XamlSystemBaseType : global::Windows.UI.Xaml.Markup.IXamlType
    {
        string _fullName;
        Type _underlyingType;

        public XamlSystemBaseType(string fullName, Type underlyingType)
        {
            _fullName = fullName;
            _underlyingType = underlyingType;
        }

        public string FullName { get { return _fullName; } }
        public Type UnderlyingType { get { return _underlyingType; } }
        virtual public bool IsConstructible { get { return false; } }
    }

    /// <summary>
    /// XAML type of one of the app's own types
    /// </summary>
    internal class XamlUserType : XamlSystemBaseType
    {
        bool _isLocalType;

        public XamlUserType(XamlTypeInfoProvider provider, string fullName, Type fullType, global::Windows.UI.Xaml.Markup.IXamlType baseType)
            : base(fullName, fullType)
        {
        }

        override public bool IsConstructible { get { return UnderlyingType.GetConstructor(Type.EmptyTypes) != null; } }
        public bool IsReturnTypeStub { get { return false; } }
        public bool IsLocalType { get { return _isLocalType; } }

        public void SetIsLocalType()
        {
            _isLocalType = true;
        }
    }

    /// <summary>
    /// XAML member of one of the app's types (the app's XAML sets none)
    /// </summary>
    internal class XamlMember : global::Windows.UI.Xaml.Markup.IXamlMember
    {
    }
}

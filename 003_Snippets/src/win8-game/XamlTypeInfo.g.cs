using System;
using System.Collections.Generic;
using System.Linq;
namespace TordeNo.xamlMG_WNB_XamlTypeInfo {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// XamlTypeInfoProvider class. Provides static info about all the local types defined in this
    /// library and referenced XAML controls (and the nested types if they are not defined in markup)
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class XamlTypeInfoProvider {
        /// <summary>
        /// GetXamlTypeByType(Type type) returns the XamlType object that corresponds to the
        /// specified type. The debugger calls this method when the type is known, as in the case of a
        /// break in a codebehind file. All dependent assemblies are searched.
        /// </summary>
        /// <param name="type"> The underlying type being requested
        /// </param>
        /// <returns>XamlType of the requested type, or null if no such XamlType exist
        /// </returns>        
        public global::Windows.UI.Xaml.Markup.IXamlType GetXamlTypeByType(global::System.Type type) {
            global::Windows.UI.Xaml.Markup.IXamlType xamlType;
            var cacheTable = _xamlTypeCacheByType; 
            
            if (cacheTable.TryGetValue(type, out xamlType)) {
                return xamlType;
            }
            var lookupIndex = LookupTypeIndexByType(type);
            if (lookupIndex != -1) {
                xamlType = CreateXamlType(lookupIndex);
            }
            if (((object)xamlType == null) || 
                (xamlType as XamlUserType != null && 
                (xamlType as XamlUserType).IsReturnTypeStub && 
                !(xamlType as XamlUserType).IsLocalType)) {
                global::Windows.UI.Xaml.Markup.IXamlType otherXamlType = CheckOtherMetadataProvidersForType(type);
                if ((object)otherXamlType != null) { 
                    // we want to use the other provider's XamlType if we don't have one, or if it's a better one.
                    if (otherXamlType.IsConstructible || (object)xamlType == null) {
                        xamlType = otherXamlType;
                    }
                }
            }
            if ((object)xamlType != null) {
                _xamlTypeCacheByName.Add(xamlType.FullName, xamlType);
                _xamlTypeCacheByType.Add((global::System.Type)xamlType.UnderlyingType, xamlType);
            }
            
            return xamlType;
        }
        
        /// <summary>
        /// GetXamlTypeByName(string typeName) returns the XamlType object for the specified type name.
        /// </summary>
        /// <remarks>this is the type's full name as used in XAML</remarks>
        /// <param name="typeName"> Full Name of mapped type to return
        /// </param>
        /// <returns>XamlType of the requested type, or null if no such XamlType exist
        /// </returns>        
        public global::Windows.UI.Xaml.Markup.IXamlType GetXamlTypeByName(string typeName) {
            if (string.IsNullOrEmpty(typeName)) {
                return null;
            }
            global::Windows.UI.Xaml.Markup.IXamlType xamlType = null;
            var cacheTable = _xamlTypeCacheByName; 
            if (cacheTable.TryGetValue(typeName, out xamlType)) {
                return xamlType;
            }
            var lookupIndex = LookupTypeIndexByName(typeName);
            if (lookupIndex != -1) {
                xamlType = CreateXamlType(lookupIndex);
            }
            if ((object)xamlType == null || 
                (xamlType as XamlUserType != null && 
                (xamlType as XamlUserType).IsReturnTypeStub && 
                !(xamlType as XamlUserType).IsLocalType)) {
                global::Windows.UI.Xaml.Markup.IXamlType otherXamlType = CheckOtherMetadataProvidersForName(typeName);
                if ((object)otherXamlType != null) {
                    // we want to use the other provider's XamlType if we don't have one, or if it's a better one.
                    if (otherXamlType.IsConstructible || (object)xamlType == null) {
                        xamlType = otherXamlType;
                    }
                }
            }
            if ((object)xamlType != null) {
                _xamlTypeCacheByName.Add(xamlType.FullName, xamlType);
                _xamlTypeCacheByType.Add((global::System.Type)xamlType.UnderlyingType, xamlType);
            }
            
            return xamlType;
        }
        
        /// <summary>
        /// GetMemberByLongName(string longMemberName) returns the IXamlMember object for the
        /// specified fully qualified member name.
        /// </summary>
        /// <param name="longMemberName">Fully qualified Member Name requested
        /// </param>
        /// <returns>IXamlMember for the requested member, or null if the member does not exist
        /// </returns>
        public global::Windows.UI.Xaml.Markup.IXamlMember GetMemberByLongName(string longMemberName) {
            if (string.IsNullOrEmpty(longMemberName)) {
                return null;
            }
            
            global::Windows.UI.Xaml.Markup.IXamlMember xamlMember;
            var cache = _xamlMembers; 
            if (cache.TryGetValue(longMemberName, out xamlMember)) {
                return xamlMember;
            }
            xamlMember = CreateXamlMember(longMemberName);
            if ((object)xamlMember != null) {
                cache.Add(longMemberName, xamlMember);
            }
            
            return xamlMember;
        }

        private void InitTypeTables() {
            _typeNameTable = new string[5];;
            _typeNameTable[0] = "TordeNo.CharmSettings.SimpleSettingsNarrow";
            _typeNameTable[1] = "Windows.UI.Xaml.Controls.UserControl";
            _typeNameTable[2] = "win8_game.GamePage";
            _typeNameTable[3] = "Windows.UI.Xaml.Controls.SwapChainBackgroundPanel";
            _typeNameTable[4] = "Windows.UI.Xaml.Controls.Panel";
            _typeTable = new global::System.Type[5];
            _typeTable[0] = typeof(global::TordeNo.CharmSettings.SimpleSettingsNarrow);
            _typeTable[1] = typeof(global::Windows.UI.Xaml.Controls.UserControl);
            _typeTable[2] = typeof(global::win8_game.GamePage);
            _typeTable[3] = typeof(global::Windows.UI.Xaml.Controls.SwapChainBackgroundPanel);
            _typeTable[4] = typeof(global::Windows.UI.Xaml.Controls.Panel);
        }
        
        private int LookupTypeIndexByName(string typeName) {
            if (_typeNameTable == null) {
                InitTypeTables();
            }
            for (int i=0; i<_typeNameTable.Length; i++)
            {
                if (string.CompareOrdinal(_typeNameTable[i], typeName) == 0)
                {
                    return i;
                }
            }
            return -1;
        }
        
        private int LookupTypeIndexByType(global::System.Type type) {
            if (_typeTable == null) {
                InitTypeTables();
            }
            for (int i=0; i<_typeTable.Length; i++)
            {
                if (type == _typeTable[i]) {
                    return i;
                }
            }
            return -1;
        }
        
        private global::Windows.UI.Xaml.Markup.IXamlType CreateXamlType(int typeIndex) {
            global::TordeNo.xamlMG_WNB_XamlTypeInfo.XamlSystemBaseType xamlType = null;
            global::TordeNo.xamlMG_WNB_XamlTypeInfo.XamlUserType userType;
            string typeName = _typeNameTable[typeIndex];
            global::System.Type type = _typeTable[typeIndex];

            switch (typeIndex)
            {

            case 0:
                userType = new global::TordeNo.xamlMG_WNB_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.Controls.UserControl"));
                userType.SetIsLocalType();
                xamlType = userType;
                break;

            case 1:
                xamlType = new global::TordeNo.xamlMG_WNB_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                break;

            case 2:
                userType = new global::TordeNo.xamlMG_WNB_XamlTypeInfo.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.Controls.SwapChainBackgroundPanel"));
                userType.SetIsLocalType();
                xamlType = userType;
                break;

            case 3:
                xamlType = new global::TordeNo.xamlMG_WNB_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                break;

            case 4:
                xamlType = new global::TordeNo.xamlMG_WNB_XamlTypeInfo.XamlSystemBaseType(typeName, type);
                break;

            }


            return xamlType;
        }
        
        private global::System.Collections.Generic.List<global::Windows.UI.Xaml.Markup.IXamlMetadataProvider> OtherProviders {
            get {
                if (_otherProviders == null) {
                    _otherProviders = new global::System.Collections.Generic.List<global::Windows.UI.Xaml.Markup.IXamlMetadataProvider>();
                    global::Windows.UI.Xaml.Markup.IXamlMetadataProvider foreignProvider;
                    foreignProvider = new global::TelvoVan.Universal.Controls.Win.XAML.TelvoVan_Universal_Controls_Win_XAML_XamlTypeInfo.XamlMetaDataProvider();
                    _otherProviders.Add(foreignProvider);
                    foreignProvider = new global::Microsoft.Advertising.WinRT.UI.XamlAdControl_XamlTypeInfo.XamlMetaDataProvider();
                    _otherProviders.Add(foreignProvider);
                }
                return _otherProviders; 
            }
        }
        
        private global::Windows.UI.Xaml.Markup.IXamlType CheckOtherMetadataProvidersForName(string typeName) {
            // add checking into types from unreferenced assemblies if we're supposed to.
            global::Windows.UI.Xaml.Markup.IXamlType xamlUnfoundType = null; ;
            global::Windows.UI.Xaml.Markup.IXamlType xamlType = null;
            foreach (global::Windows.UI.Xaml.Markup.IXamlMetadataProvider provider in OtherProviders)
            {
                if ((xamlType = provider.GetXamlType(typeName)) != null) {
                    if (xamlType.IsConstructible) {
                        return xamlType; // constructible wins
                    }
                    xamlUnfoundType = xamlType;
                }
            }
            return xamlUnfoundType;
        }

        private global::Windows.UI.Xaml.Markup.IXamlType CheckOtherMetadataProvidersForType(Type type) {
            // add checking into types from unreferenced assemblies if we're supposed to.
            global::Windows.UI.Xaml.Markup.IXamlType xamlUnfoundType = null; ;
            global::Windows.UI.Xaml.Markup.IXamlType xamlType = null;
            foreach (global::Windows.UI.Xaml.Markup.IXamlMetadataProvider provider in OtherProviders)
            {
                if ((xamlType = provider.GetXamlType(type)) != null) {
                    if (xamlType.IsConstructible) {
                        return xamlType; // constructible wins
                    }
                    xamlUnfoundType = xamlType;
                }
            }
            return xamlUnfoundType;
        }

        private global::Windows.UI.Xaml.Markup.IXamlMember CreateXamlMember(string longMemberName) {
            XamlMember xamlMember = null;
            return xamlMember;
        }
        
        private global::System.Collections.Generic.Dictionary<string, global::Windows.UI.Xaml.Markup.IXamlType> _xamlTypeCacheByName = new global::System.Collections.Generic.Dictionary<string, global::Windows.UI.Xaml.Markup.IXamlType>();
        private global::System.Collections.Generic.Dictionary<global::System.Type, global::Windows.UI.Xaml.Markup.IXamlType> _xamlTypeCacheByType = new global::System.Collections.Generic.Dictionary<global::System.Type, global::Windows.UI.Xaml.Markup.IXamlType>();
        private global::System.Collections.Generic.Dictionary<string, global::Windows.UI.Xaml.Markup.IXamlMember> _xamlMembers = new global::System.Collections.Generic.Dictionary<string, global::Windows.UI.Xaml.Markup.IXamlMember>();
        private string[] _typeNameTable;
        private global::System.Type[] _typeTable;
        private List<global::Windows.UI.Xaml.Markup.IXamlMetadataProvider> _otherProviders;
    }
}
namespace TordeNo.xamlMG_WNB_XamlTypeInfo {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    internal delegate void Setter(object instance, object value);
    internal delegate object Getter(object instance);
    internal delegate void AddToCollection(object instance, object item);
    internal delegate void AddToDictionary(object instance, object key, object item);
    internal delegate object Activator();
}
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

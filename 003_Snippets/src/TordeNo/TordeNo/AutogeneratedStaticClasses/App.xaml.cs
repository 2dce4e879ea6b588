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
namespace Snippets
{
    using System;
    using System.Runtime.InteropServices;


    [StructLayout(LayoutKind.Sequential)]
    struct hsv_color
    {
        public double hue;
        public double sat;
        public double val;
    }

    struct rgb_color
    {
        public double r;
        public double g;
        public double b;
    }

}
namespace TordeNo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public enum SpriteEnum
    {
        BALL_2 = 0,
        BALL_INCAN00 = 1,
        BALL_SHADOW = 2,
        BAT_SHADOW = 3,
        BG01_00 = 4,
        BG01_01 = 5,
        BG01_02 = 6,
        BG01_03 = 7,
        BG02_00 = 8,
        BG02_01 = 9,
        BG02_02 = 10,
        BG02_03 = 11,
        BG03_00 = 12,
        BG03_01 = 13,
        BG03_02 = 14,
        BG03_03 = 15,
        BG04_00 = 16,
        BG04_01 = 17,
        BG04_02 = 18,
        BG04_03 = 19,
        BG05_00 = 20,
        BG05_01 = 21,
        BG05_02 = 22,
        BG05_03 = 23,
        BLUE_BRICK = 24,
        BRICK_BLACK = 25,
        BRICK_BR_00 = 26,
        BRICK_BR_01 = 27,
        BRICK_BR_02 = 28,
        BRICK_BR_03 = 29,
        BRICK_BR_04 = 30,
        BRICK_GOLD = 31,
        DISPAR_1 = 32,
        FAKE_BALL = 33,
        FX_1 = 34,
        FX_2 = 35,
        GREEN_BRICK = 36,
        INDEST_BRICK_1 = 38,
        INDEST_BRICK_2 = 39,
        INDEST_BRICK_3 = 40,
        MARC_00 = 41,
        MARC_01 = 42,
        MARC_02 = 43,
        MARC_03 = 44,
        MEGA_BALL = 45,
        MINI_NAU = 46,
        MINI_NAU_SHADOW = 47,
        NAUINI_00 = 48,
        NAUINI_01 = 49,
        NAUINI_02 = 50,
        NAUINI_03 = 51,
        NAUINI_04 = 52,
        NAUINI_05 = 53,
        NAUINI_06 = 54,
        NAUINI_07 = 55,
        NAUINI_08 = 56,
        NAUINI_09 = 57,
        NAU_DISP_00 = 58,
        NAU_DISP_01 = 59,
        NAU_DISP_02 = 60,
        NAU_DISP_03 = 61,
        NAU_DISP_04 = 62,
        NAU_DISP_05 = 63,
        NAU_DISP_06 = 64,
        NAU_DISP_07 = 65,
        NAU_DISP_08 = 66,
        NAU_DISP_09 = 67,
        NAU_DISP_10 = 68,
        NAU_DISP_11 = 69,
        NAU_EXPL_00 = 70,
        NAU_EXPL_01 = 71,
        NAU_EXPL_02 = 72,
        NAU_EXPL_03 = 73,
        NAU_EXPL_04 = 74,
        NAU_EXPL_05 = 75,
        NAU_EXPL_06 = 76,
        NAU_EXPL_06I = 77,
        NAU_EXPL_07 = 78,
        NAU_EXPL_08 = 79,
        NAU_EXPL_08I = 80,
        NAU_EXPL_09 = 81,
        NAU_EXPL_10 = 82,
        NAU_EXPL_10I = 83,
        NAU_EXPL_11 = 84,
        NAU_EXPL_12 = 85,
        NAU_EXPL_12I = 86,
        NAU_EXPL_13 = 87,
        NAU_EXPL_14 = 88,
        NAU_EXPL_14I = 89,
        NAU_EXPL_15 = 90,
        NAU_EXPL_16 = 91,
        NAU_EXPL_16I = 92,
        NAU_EXPL_17 = 93,
        NAU_EXPL_18 = 94,
        NAU_EXPL_18I = 95,
        NAU_EXPL_19 = 96,
        NEW_LIVE00 = 97, 
        NEW_LIVE01 = 98,
        NEW_LIVE02 = 99,
        NEW_LIVE03 = 100,
        NEW_LIVE04 = 101, 
        NEW_LIVE05 = 102, 
        NEW_LIVE06 = 103,
        NEW_LIVE07 = 104, 
        OCRE_BRICK = 105,
        OUT_00 = 106,
        OUT_01 = 107,
        OUT_02 = 108,
        OUT_03 = 109,
        PAL_LEFT = 110,
        PAL_MID = 111,
        PAL_RIGHT = 112,
        PAST_B = 113,
        PAST_C = 114,
        PAST_D = 115,
        PAST_DESF00 = 116,
        PAST_DESF01 = 117,
        PAST_DESF02 = 118,
        PAST_DESF03 = 119,
        PAST_DESF04 = 120,
        PAST_DESF05 = 121,
        PAST_E = 122,
        PAST_INT = 123,
        PAST_L = 124,
        PAST_M = 125,
        PAST_O = 126,
        PAST_P = 127,
        PAST_R = 128,
        PAST_S = 129,
        PORTA_00 = 130,
        PORTA_01 = 131,
        PORTA_02 = 132,
        PORTA_03 = 133,
        PORTA_04 = 134,
        PORTA_05 = 135,
        PORTA_06 = 136,
        PORTA_07 = 137,
        RED_BRICK = 138,
        SYSTEM_BAR_00 = 139,
        SYSTEM_BAR_01 = 140,
        SYSTEM_BAR_02 = 141,
        SYSTEM_BAR_MINIMIZE = 142,
        SYSTEM_BAR_PAUSE = 143,
        SYSTEM_BAR_PAUSE_ACT = 144,
        SYSTEM_BAR_QUIT = 145,
        T_EXPL_01 = 146,
        T_EXPL_02 = 147,
        T_EXPL_03 = 148,
        T_EXPL_04 = 149,
        T_EXPL_05 = 150,
        WHITE_BRICK = 151,
        YELLOW_BRICK = 152,
        BG01_00_DUP = 153,
        BG01_01_DUP = 154,
        BG01_02_DUP = 155,
        BG01_03_DUP = 156,
        BG02_00_DUP = 157,
        BG02_01_DUP = 158,
        BG02_02_DUP = 159,
        BG02_03_DUP = 160,
        BG03_00_DUP = 161,
        BG03_01_DUP = 162,
        BG03_02_DUP = 163,
        BG03_03_DUP = 164,
        BG04_00_DUP = 165,
        BG04_01_DUP = 166,
        BG04_02_DUP = 167,
        BG04_03_DUP = 168,
        BG05_00_DUP = 169,
        BG05_01_DUP = 170,
        BG05_02_DUP = 171,
        BG05_03_DUP = 172,
        BG06_00 = 173,
        BG06_01 = 174,
        BG06_02 = 175,
        BG06_03 = 176,
        BG06_00_DUP = 177,
        BG06_01_DUP = 178,
        BG06_02_DUP = 179,
        BG06_03_DUP = 180,
        NAU_INI_00 = 181,
        NAU_INI_01 = 182,
        NAU_INI_02 = 183,
        NAU_INI_03 = 184,
        NAU_INI_04 = 185,
        NAU_INI_05 = 186,
        NAU_INI_06 = 187,
        NAU_INI_07 = 188,
        NAU_INI_08 = 189,
        NAU_INI_09 = 190,
        PAL_START_32 = NAUINI_00,

    }

    public enum BrickType 
    {
        BT_NORMAL = 0, 
        BT_STRONG = 1,
        BT_INDESTRUCTIBLE = 2        
    }
}

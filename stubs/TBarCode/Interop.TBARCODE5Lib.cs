/*
 * Declares the COM interop surface of a barcode ActiveX control. One interface is dispatch-only
 * (interface type 2), and its DispIds carry click, double-click, mouse and before-draw
 * notifications to a sink; the matching delegates share those signatures for use as .NET event
 * handlers. _ITBarCode takes every member of _ITBarCode_T, redeclares each one with new and the
 * same DispId, and adds three more. None of the methods has a body, so each call is sent to a COM
 * object that is registered and created at run time. The enums pass as plain integers, so each
 * member's explicit value matters and its order in the source does not.
 */
namespace TBARCODE5Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, GuidAttribute("618093F9-5BAD-44D9-AF77-5E715CDD4606"), InterfaceType(2), TypeLibType(0x1000)]
    public interface _ITBarCodeEvents
    {
        [DispId(-600), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Click();
        [DispId(-601), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DblClick();
        [DispId(-605), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void MouseDown([In] short nButton, [In] short nShift, [In, ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [In, ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
        [DispId(-606), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void MouseMove([In] short nButton, [In] short nShift, [In, ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [In, ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
        [DispId(-607), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void MouseUp([In] short nButton, [In] short nShift, [In, ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [In, ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
        [DispId(1), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void BeforeDraw();
    }

    [ComImport, Guid("B19134AC-1F91-4CD2-92D9-7961801D37ED"), TypeLibType(0x1040)]
    public interface _ITBarCode : _ITBarCode_T
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(12), SpecialName, DispId(-512)]
        new void let_Font([MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IFontDisp"), In] stdole.IFontDisp ppFont);
        [DispId(-552), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void AboutBox();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-550)]
        new void Refresh();
        [DispId(0x10), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void BCDraw([In] int hDC, [In] int nLeft, [In] int nTop, [In] int nWidth, [In] int nHeight);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x11)]
        new void LicenseMe([MarshalAs(UnmanagedType.BStr), In] string sLicensee, [In] tag_licKind eKind, [In] int nLicenses, [MarshalAs(UnmanagedType.BStr), In] string sLicenseKey, [In] tag_licProduct eProductID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x12)]
        new void CopyToClipboard();
        [DispId(0x33), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void CopyToClipboardEx([In] int hDC, [In] int nWidth, [In] int nHeight, [MarshalAs(UnmanagedType.BStr), In] string sFileName);
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new void SaveImage([MarshalAs(UnmanagedType.BStr), In] string sFileName, [In] tag_ImageType eImageType, [In] int nXSize, [In] int nYSize, [In] int nXRes, [In] int nYRes);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x31)]
        new void SaveImageEx([In] int hDC, [MarshalAs(UnmanagedType.BStr), In] string sFileName, [In] tag_ImageType eImageType, [In] int nQuality, [In] int nXSize, [In] int nYSize, [In] int nXRes, [In] int nYRes);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1d)]
        new void Licencing();
        [DispId(0x27), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        new object ConvertToStream([In] tag_ImageType eImageType, [In] int nXSize, [In] int nYSize, [In] int nXRes, [In] int nYRes);
        [DispId(50), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        new object ConvertToStreamEx([In] int hDC, [In] tag_ImageType eImageType, [In] int nQuality, [In] int nXSize, [In] int nYSize, [In] int nXRes, [In] int nYRes);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(12), DispId(0x2a), SpecialName]
        new double get_BCHeightAct([In] tag_MUnit eUnit);
        [DispId(0x2b), TypeLibFunc(12), SpecialName, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new double get_ModWidthAct([In] tag_MUnit eUnit);
        [DispId(0x2c), TypeLibFunc(12), SpecialName, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new double get_BCWidthHdc([In] int hDC, [In] int nWidth, [In] int nHeight, [In] tag_MUnit eUnit);
        [TypeLibFunc(12), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x2d), SpecialName]
        new double get_BCHeightHdc([In] int hDC, [In] int nWidth, [In] int nHeight, [In] tag_MUnit eUnit);
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(12), DispId(0x2e)]
        new double get_ModWidthHdc([In] int hDC, [In] int nWidth, [In] int nHeight, [In] tag_MUnit eUnit);
        [DispId(0x6a), TypeLibFunc(12), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName]
        short get_QR_StructAppParity([MarshalAs(UnmanagedType.BStr), In] string sText);
        [SpecialName, DispId(0x79), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(12)]
        int get_QualityHdc([In] int hDC, [In] int nWidth, [In] int nHeight);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(100)]
        void PropertyDialog();
    }

    [ComImport, TypeLibType(0x1040), Guid("913926B9-48FC-4B9B-A34B-D2ECF4FBB724")]
    public interface _ITBarCode_T
    {
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-512), TypeLibFunc(12)]
        void let_Font([MarshalAs(UnmanagedType.Interface), In, ComAliasName("stdole.IFontDisp")] stdole.IFontDisp ppFont);
        [DispId(-552), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AboutBox();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-550)]
        void Refresh();
        [DispId(0x10), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void BCDraw([In] int hDC, [In] int nLeft, [In] int nTop, [In] int nWidth, [In] int nHeight);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x11)]
        void LicenseMe([MarshalAs(UnmanagedType.BStr), In] string sLicensee, [In] tag_licKind eKind, [In] int nLicenses, [MarshalAs(UnmanagedType.BStr), In] string sLicenseKey, [In] tag_licProduct eProductID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x12)]
        void CopyToClipboard();
        [DispId(0x33), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CopyToClipboardEx([In] int hDC, [In] int nWidth, [In] int nHeight, [MarshalAs(UnmanagedType.BStr), In] string sFileName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x13)]
        void SaveImage([MarshalAs(UnmanagedType.BStr), In] string sFileName, [In] tag_ImageType eImageType, [In] int nXSize, [In] int nYSize, [In] int nXRes, [In] int nYRes);
        [DispId(0x31), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SaveImageEx([In] int hDC, [MarshalAs(UnmanagedType.BStr), In] string sFileName, [In] tag_ImageType eImageType, [In] int nQuality, [In] int nXSize, [In] int nYSize, [In] int nXRes, [In] int nYRes);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1d)]
        void Licencing();
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x27)]
        object ConvertToStream([In] tag_ImageType eImageType, [In] int nXSize, [In] int nYSize, [In] int nXRes, [In] int nYRes);
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(50), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        object ConvertToStreamEx([In] int hDC, [In] tag_ImageType eImageType, [In] int nQuality, [In] int nXSize, [In] int nYSize, [In] int nXRes, [In] int nYRes);
        [DispId(0x2a), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(12), SpecialName]
        double get_BCHeightAct([In] tag_MUnit eUnit);
        [DispId(0x2b), TypeLibFunc(12), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName]
        double get_ModWidthAct([In] tag_MUnit eUnit);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, DispId(0x2c), TypeLibFunc(12)]
        double get_BCWidthHdc([In] int hDC, [In] int nWidth, [In] int nHeight, [In] tag_MUnit eUnit);
        [DispId(0x2d), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, TypeLibFunc(12)]
        double get_BCHeightHdc([In] int hDC, [In] int nWidth, [In] int nHeight, [In] tag_MUnit eUnit);
        [TypeLibFunc(12), SpecialName, DispId(0x2e), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double get_ModWidthHdc([In] int hDC, [In] int nWidth, [In] int nHeight, [In] tag_MUnit eUnit);
    }

    public enum tagBKStyle
    {
        BKS_Opaque = 1,
        BKS_Transparent = 0
    }

    public enum tagE_CBFFormat
    {
        eCBFPr_Default = 0,
        eCBFPr_UCCEAN = 1
    }

    public enum tagE_DMFormat
    {
        eDMPr_Default = 0,
        eDMPr_Industry = 2,
        eDMPr_Macro05 = 3,
        eDMPr_Macro06 = 4,
        eDMPr_UCCEAN = 1
    }

    public enum tagE_DMSizes
    {
        eDMSz_10x10 = 1,
        eDMSz_104x104 = 0x15,
        eDMSz_120x120 = 0x16,
        eDMSz_12x12 = 2,
        eDMSz_12x26 = 0x1b,
        eDMSz_12x36 = 0x1c,
        eDMSz_132x132 = 0x17,
        eDMSz_144x144 = 0x18,
        eDMSz_14x14 = 3,
        eDMSz_16x16 = 4,
        eDMSz_16x36 = 0x1d,
        eDMSz_16x48 = 30,
        eDMSz_18x18 = 5,
        eDMSz_20x20 = 6,
        eDMSz_22x22 = 7,
        eDMSz_24x24 = 8,
        eDMSz_26x26 = 9,
        eDMSz_32x32 = 10,
        eDMSz_36x36 = 11,
        eDMSz_40x40 = 12,
        eDMSz_44x44 = 13,
        eDMSz_48x48 = 14,
        eDMSz_52x52 = 15,
        eDMSz_64x64 = 0x10,
        eDMSz_72x72 = 0x11,
        eDMSz_80x80 = 0x12,
        eDMSz_88x88 = 0x13,
        eDMSz_8x18 = 0x19,
        eDMSz_8x32 = 0x1a,
        eDMSz_96x96 = 20,
        eDMSz_Default = 0
    }

    public enum tagE_QRECLevel
    {
        eQREC_High = 3,
        eQREC_Low = 0,
        eQREC_Medium = 1,
        eQREC_Quartil = 2
    }

    public enum tagE_QRFormat
    {
        eQRPr_Default = 0,
        eQRPr_Industry = 2,
        eQRPr_UCCEAN = 1
    }

    public enum tagE_QRMask
    {
        eQRMsk_0 = 0,
        eQRMsk_1 = 1,
        eQRMsk_2 = 2,
        eQRMsk_3 = 3,
        eQRMsk_4 = 4,
        eQRMsk_5 = 5,
        eQRMsk_6 = 6,
        eQRMsk_7 = 7,
        eQRMsk_Default = -1
    }

    public enum tagE_QRVersion
    {
        eQRVers_1 = 1,
        eQRVers_10 = 10,
        eQRVers_11 = 11,
        eQRVers_12 = 12,
        eQRVers_13 = 13,
        eQRVers_14 = 14,
        eQRVers_15 = 15,
        eQRVers_16 = 0x10,
        eQRVers_17 = 0x11,
        eQRVers_18 = 0x12,
        eQRVers_19 = 0x13,
        eQRVers_2 = 2,
        eQRVers_20 = 20,
        eQRVers_21 = 0x15,
        eQRVers_22 = 0x16,
        eQRVers_23 = 0x17,
        eQRVers_24 = 0x18,
        eQRVers_25 = 0x19,
        eQRVers_26 = 0x1a,
        eQRVers_27 = 0x1b,
        eQRVers_28 = 0x1c,
        eQRVers_29 = 0x1d,
        eQRVers_3 = 3,
        eQRVers_30 = 0x1e,
        eQRVers_31 = 0x1f,
        eQRVers_32 = 0x20,
        eQRVers_33 = 0x21,
        eQRVers_34 = 0x22,
        eQRVers_35 = 0x23,
        eQRVers_36 = 0x24,
        eQRVers_37 = 0x25,
        eQRVers_38 = 0x26,
        eQRVers_39 = 0x27,
        eQRVers_4 = 4,
        eQRVers_40 = 40,
        eQRVers_5 = 5,
        eQRVers_6 = 6,
        eQRVers_7 = 7,
        eQRVers_8 = 8,
        eQRVers_9 = 9,
        eQRVers_Default = 0
    }

    public enum tag_Align
    {
        eAlCenter = 3,
        eAlDefault = 0,
        eAlLeft = 1,
        eAlRight = 2
    }

    public enum tag_BarCType
    {
        eBC_2OF5 = 2,
        eBC_2OF5DL = 6,
        eBC_2OF5IATA = 4,
        eBC_2OF5IL = 3,
        eBC_2OF5IND = 7,
        eBC_2OF5M = 5,
        eBC_3OF9 = 8,
        eBC_3OF9A = 9,
        eBC_49 = 0x18,
        eBC_9OF3 = 0x19,
        eBC_9OF3A = 0x3e,
        eBC_AusPostCustom = 0x3f,
        eBC_AusPostCustom2 = 0x40,
        eBC_AusPostCustom3 = 0x41,
        eBC_AusPostRedirect = 0x44,
        eBC_AusPostReplyPaid = 0x42,
        eBC_AusPostRouting = 0x43,
        eBC_CODABLOCK_E = 0x49,
        eBC_CODABLOCK_F = 0x4a,
        eBC_CodaBar18 = 0x13,
        eBC_CodaBar2 = 0x12,
        eBC_Code11 = 1,
        eBC_Code128 = 20,
        eBC_Code128A = 0x3b,
        eBC_Code128B = 60,
        eBC_Code128C = 0x3d,
        eBC_Code16K = 0x17,
        eBC_DPIdent = 0x16,
        eBC_DPLeit = 0x15,
        eBC_DataMatrix = 0x47,
        eBC_EAN128 = 0x10,
        eBC_EAN13 = 13,
        eBC_EAN13P2 = 14,
        eBC_EAN13P5 = 15,
        eBC_EAN14 = 0x48,
        eBC_EAN8 = 10,
        eBC_EAN8P2 = 11,
        eBC_EAN8P5 = 12,
        eBC_Flattermarken = 0x1c,
        eBC_FIM = 0x31,
        eBC_GP = 0x36,
        eBC_ISBN = 0x45,
        eBC_LOGMARS = 50,
        eBC_MAXICODE = 0x39,
        eBC_MSI = 0x2f,
        eBC_NVE18 = 0x4b,
        eBC_None = 0,
        eBC_PDF417 = 0x37,
        eBC_PDF417Trunc = 0x38,
        eBC_PZN = 0x34,
        eBC_Pharma1 = 0x33,
        eBC_Pharma2 = 0x35,
        eBC_Plessey = 0x2e,
        eBC_PostNet10 = 0x2b,
        eBC_PostNet11 = 0x2c,
        eBC_PostNet12 = 0x2d,
        eBC_PostNet5 = 40,
        eBC_PostNet6 = 0x29,
        eBC_PostNet8 = 0x2a,
        eBC_QRCode = 0x3a,
        eBC_RM4SCC = 70,
        eBC_RSS14 = 0x1d,
        eBC_RSSExp = 0x1f,
        eBC_RSSLtd = 30,
        eBC_SSCC18 = 0x30,
        eBC_UCC128 = 0x21,
        eBC_UPC12 = 0x11,
        eBC_UPC25 = 0x1a,
        eBC_UPCA = 0x22,
        eBC_UPCAP2 = 0x23,
        eBC_UPCAP5 = 0x24,
        eBC_UPCD1 = 0x1b,
        eBC_UPCE = 0x25,
        eBC_UPCEP2 = 0x26,
        eBC_UPCEP5 = 0x27,
        eBC_UPCSCC = 0x20
    }

    public enum tag_CDMethod
    {
        eCD1Code11 = 7,
        eCD2Code11 = 8,
        eCD2Mod47 = 4,
        eCDCode128 = 0x12,
        eCDDPIdent = 6,
        eCDDPLeit = 5,
        eCDEAN128 = 0x11,
        eCDEAN13 = 14,
        eCDEAN14 = 0x16,
        eCDEAN8 = 13,
        eCDMSI1 = 10,
        eCDMSI2 = 11,
        eCDMod10 = 2,
        eCDMod11W7 = 0x15,
        eCDMod43 = 3,
        eCDNone = 0,
        eCDPZN = 20,
        eCDPlessey = 12,
        eCDPostnet = 9,
        eCDRM4SCC = 0x13,
        eCDStandard = 1,
        eCDUPCA = 15,
        eCDUPCE = 0x10
    }

    public enum tag_Degree
    {
        deg0 = 0,
        deg180 = 2,
        deg270 = 3,
        deg90 = 1
    }

    public enum tag_DrawStatus
    {
        eDST_Cancel = 1,
        eDST_Ok = 0,
        eDST_Retry = 2
    }

    [ComVisible(false)]
    public delegate void _ITBarCodeEvents_BeforeDrawEventHandler();

    [ComVisible(false)]
    public delegate void _ITBarCodeEvents_ClickEventHandler();

    [ComVisible(false)]
    public delegate void _ITBarCodeEvents_DblClickEventHandler();

    [ComVisible(false)]
    public delegate void _ITBarCodeEvents_MouseDownEventHandler([In] short nButton, [In] short nShift, [In, ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [In, ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);

    [ComVisible(false)]
    public delegate void _ITBarCodeEvents_MouseMoveEventHandler([In] short nButton, [In] short nShift, [In, ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [In, ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);

    [ComVisible(false)]
    public delegate void _ITBarCodeEvents_MouseUpEventHandler([In] short nButton, [In] short nShift, [In, ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [In, ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
}

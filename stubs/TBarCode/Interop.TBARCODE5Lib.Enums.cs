namespace TBARCODE5Lib {
    /// <summary>
    /// Enum of image formats.
    /// </summary>
    public enum tag_ImageType {
        /// <summary>
        /// Windows DIB or .BMP format.
        /// </summary>
        eIMBmp = 0,
        /// <summary>
        /// Enhanced windows metafile format.
        /// </summary>
        eIMEmf = 1,
        /// <summary>
        /// PostScript.
        /// </summary>
        eIMEps = 2,
        /// <summary>
        /// GIF format.
        /// </summary>
        eIMGif = 3,
        /// <summary>
        /// JPEG format.
        /// </summary>
        eIMJpg = 4,
        /// <summary>
        /// PC Paintbrush format.
        /// </summary>
        eIMPcx = 5,
        /// <summary>
        /// Portable network graphics format.
        /// </summary>
        eIMPng = 6,
        /// <summary>
        /// TIF format.
        /// </summary>
        eIMTif = 7,
        eIMPsVector = 8,
    }

    /// <summary>
    /// Enum of data interpretations.
    /// </summary>
    public enum tag_Interpretation {
        eInt_Default = 0,
        eInt_ANSI = 1,
        eInt_ByteStream = 2,
        eInt_BYTE_HILO = 3,
        eInt_Korean = 4,
        eInt_Japanese_Shift_JIS = 5,
        eInt_Simplified_Chinese = 6,
        eInt_Trad_Chinese_Big5 = 7,
    }

    /// <summary>
    /// Enum of options for measurements.
    /// </summary>
    public enum tag_MUnit {
        eMUDefault = 0,
        eMUPixel = 1,
        /// <summary>
        /// Actual measurements are measured in millimeters.
        /// </summary>
        eMUMM = 2,
    }

    /// <summary>
    /// Enum of the different ways to measure the quiet zone.
    /// </summary>
    public enum tag_QZMUnit {
        eQZMUNone = 0,
        eQZMUModules = 1,
        eQZMUMM = 2,
        eQZMUMils = 3,
        eQZMUPixel = 4,
    }

    public enum tag_licKind {
        eLicKindSingle = 1,
        eLicKindSite = 2,
        eLicKindDeveloper = 3,
    }

    public enum tag_licProduct {
        eLicInvalid = -1,
        eLicProd1D = 13,
        eLicProd2D = 14,
    }
}

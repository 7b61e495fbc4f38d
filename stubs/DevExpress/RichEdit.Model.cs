// Stands in for DevExpress RichEdit's document model (DevExpress.XtraRichEdit.Model): the piece
// tables, runs, paragraphs, bookmarks and properties that the parts read. The types hold what is set
// on them; nothing here lays out, formats or edits a document the way the real engine does.
using System;
using System.Collections.Generic;
using DevExpress.Utils;

namespace DevExpress.XtraRichEdit.Model
{
    /// <summary>A position in a piece table, counted in characters from its start.</summary>
    public struct DocumentLogPosition : IConvertToInt<DocumentLogPosition>, IComparable<DocumentLogPosition>, IEquatable<DocumentLogPosition>
    {
        private readonly int _value;

        public DocumentLogPosition(int value)
        {
            _value = value;
        }

        public static readonly DocumentLogPosition Zero = new DocumentLogPosition(0);
        public static readonly DocumentLogPosition MinValue = new DocumentLogPosition(0);
        public static readonly DocumentLogPosition MaxValue = new DocumentLogPosition(int.MaxValue);

        int IConvertToInt<DocumentLogPosition>.ToInt() => _value;
        DocumentLogPosition IConvertToInt<DocumentLogPosition>.FromInt(int value) => new DocumentLogPosition(value);

        public int CompareTo(DocumentLogPosition other) => _value.CompareTo(other._value);
        public bool Equals(DocumentLogPosition other) => _value == other._value;
        public override bool Equals(object obj) => obj is DocumentLogPosition other && Equals(other);
        public override int GetHashCode() => _value;
        public override string ToString() => _value.ToString();

        public static DocumentLogPosition operator +(DocumentLogPosition position, int offset) => new DocumentLogPosition(position._value + offset);
        public static DocumentLogPosition operator -(DocumentLogPosition position, int offset) => new DocumentLogPosition(position._value - offset);
        public static int operator -(DocumentLogPosition a, DocumentLogPosition b) => a._value - b._value;
        public static DocumentLogPosition operator ++(DocumentLogPosition position) => new DocumentLogPosition(position._value + 1);
        public static DocumentLogPosition operator --(DocumentLogPosition position) => new DocumentLogPosition(position._value - 1);
        public static bool operator ==(DocumentLogPosition a, DocumentLogPosition b) => a._value == b._value;
        public static bool operator !=(DocumentLogPosition a, DocumentLogPosition b) => a._value != b._value;
        public static bool operator <(DocumentLogPosition a, DocumentLogPosition b) => a._value < b._value;
        public static bool operator >(DocumentLogPosition a, DocumentLogPosition b) => a._value > b._value;
        public static bool operator <=(DocumentLogPosition a, DocumentLogPosition b) => a._value <= b._value;
        public static bool operator >=(DocumentLogPosition a, DocumentLogPosition b) => a._value >= b._value;
    }

    /// <summary>The index of a paragraph in its piece table.</summary>
    public struct ParagraphIndex : IConvertToInt<ParagraphIndex>, IComparable<ParagraphIndex>, IEquatable<ParagraphIndex>
    {
        private readonly int _value;

        public ParagraphIndex(int value)
        {
            _value = value;
        }

        public static readonly ParagraphIndex Zero = new ParagraphIndex(0);
        public static readonly ParagraphIndex MinValue = new ParagraphIndex(0);
        public static readonly ParagraphIndex MaxValue = new ParagraphIndex(int.MaxValue);

        int IConvertToInt<ParagraphIndex>.ToInt() => _value;
        ParagraphIndex IConvertToInt<ParagraphIndex>.FromInt(int value) => new ParagraphIndex(value);

        public int CompareTo(ParagraphIndex other) => _value.CompareTo(other._value);
        public bool Equals(ParagraphIndex other) => _value == other._value;
        public override bool Equals(object obj) => obj is ParagraphIndex other && Equals(other);
        public override int GetHashCode() => _value;
        public override string ToString() => _value.ToString();

        public static ParagraphIndex operator +(ParagraphIndex index, int offset) => new ParagraphIndex(index._value + offset);
        public static ParagraphIndex operator -(ParagraphIndex index, int offset) => new ParagraphIndex(index._value - offset);
        public static int operator -(ParagraphIndex a, ParagraphIndex b) => a._value - b._value;
        public static ParagraphIndex operator ++(ParagraphIndex index) => new ParagraphIndex(index._value + 1);
        public static ParagraphIndex operator --(ParagraphIndex index) => new ParagraphIndex(index._value - 1);
        public static bool operator ==(ParagraphIndex a, ParagraphIndex b) => a._value == b._value;
        public static bool operator !=(ParagraphIndex a, ParagraphIndex b) => a._value != b._value;
        public static bool operator <(ParagraphIndex a, ParagraphIndex b) => a._value < b._value;
        public static bool operator >(ParagraphIndex a, ParagraphIndex b) => a._value > b._value;
        public static bool operator <=(ParagraphIndex a, ParagraphIndex b) => a._value <= b._value;
        public static bool operator >=(ParagraphIndex a, ParagraphIndex b) => a._value >= b._value;
    }

    /// <summary>The index of a run in its piece table.</summary>
    public struct RunIndex : IConvertToInt<RunIndex>, IComparable<RunIndex>, IEquatable<RunIndex>
    {
        private readonly int _value;

        public RunIndex(int value)
        {
            _value = value;
        }

        public static readonly RunIndex Zero = new RunIndex(0);
        public static readonly RunIndex MinValue = new RunIndex(0);
        public static readonly RunIndex MaxValue = new RunIndex(int.MaxValue);

        int IConvertToInt<RunIndex>.ToInt() => _value;
        RunIndex IConvertToInt<RunIndex>.FromInt(int value) => new RunIndex(value);

        public int CompareTo(RunIndex other) => _value.CompareTo(other._value);
        public bool Equals(RunIndex other) => _value == other._value;
        public override bool Equals(object obj) => obj is RunIndex other && Equals(other);
        public override int GetHashCode() => _value;
        public override string ToString() => _value.ToString();

        public static RunIndex operator +(RunIndex index, int offset) => new RunIndex(index._value + offset);
        public static RunIndex operator -(RunIndex index, int offset) => new RunIndex(index._value - offset);
        public static int operator -(RunIndex a, RunIndex b) => a._value - b._value;
        public static RunIndex operator ++(RunIndex index) => new RunIndex(index._value + 1);
        public static RunIndex operator --(RunIndex index) => new RunIndex(index._value - 1);
        public static bool operator ==(RunIndex a, RunIndex b) => a._value == b._value;
        public static bool operator !=(RunIndex a, RunIndex b) => a._value != b._value;
        public static bool operator <(RunIndex a, RunIndex b) => a._value < b._value;
        public static bool operator >(RunIndex a, RunIndex b) => a._value > b._value;
        public static bool operator <=(RunIndex a, RunIndex b) => a._value <= b._value;
        public static bool operator >=(RunIndex a, RunIndex b) => a._value >= b._value;
    }

    /// <summary>The index of an abstract numbering list of a document model.</summary>
    public struct AbstractNumberingListIndex : IConvertToInt<AbstractNumberingListIndex>, IEquatable<AbstractNumberingListIndex>
    {
        private readonly int _value;

        public AbstractNumberingListIndex(int value)
        {
            _value = value;
        }

        int IConvertToInt<AbstractNumberingListIndex>.ToInt() => _value;
        AbstractNumberingListIndex IConvertToInt<AbstractNumberingListIndex>.FromInt(int value) => new AbstractNumberingListIndex(value);

        public bool Equals(AbstractNumberingListIndex other) => _value == other._value;
        public override bool Equals(object obj) => obj is AbstractNumberingListIndex other && Equals(other);
        public override int GetHashCode() => _value;
        public override string ToString() => _value.ToString();
        public static bool operator ==(AbstractNumberingListIndex a, AbstractNumberingListIndex b) => a._value == b._value;
        public static bool operator !=(AbstractNumberingListIndex a, AbstractNumberingListIndex b) => a._value != b._value;
    }

    public enum ParagraphAlignment
    {
        Left,
        Right,
        Center,
        Justify,
        Distribute,
        JustifyLow,
        JustifyMedium,
        JustifyHigh,
        ThaiDistribute
    }

    /// <summary>
    /// The DevExpress enum lists more underline kinds than these six, so an underline stored as a
    /// number may not map to the same kind in this stub.
    /// </summary>
    public enum UnderlineType
    {
        None,
        Single,
        Dotted,
        Dashed,
        Double,
        Wave
    }

    public enum StrikeoutType
    {
        None,
        Single,
        Double
    }

    public enum VerticalAlignment
    {
        Top,
        Both,
        Center,
        Bottom
    }

    public enum TabAlignmentType
    {
        Left,
        Center,
        Right,
        Decimal
    }

    public enum BorderLineStyle
    {
        Nil = -1,
        None = 0,
        Single,
        Thick,
        Double,
        Dotted,
        Dashed,
        DotDash,
        DotDotDash,
        Triple,
        ThinThickSmallGap,
        ThickThinSmallGap,
        ThinThickThinSmallGap,
        ThinThickMediumGap,
        ThickThinMediumGap,
        ThinThickThinMediumGap,
        ThinThickLargeGap,
        ThickThinLargeGap,
        ThinThickThinLargeGap,
        Wave,
        DoubleWave,
        DashSmallGap,
        DashDotStroked,
        ThreeDEmboss,
        ThreeDEngrave,
        Outset,
        Inset,
        Disabled = 0x7fffffff
    }

    public enum TableRowAlignment
    {
        Both,
        Center,
        Distribute,
        Left,
        NumTab,
        Right
    }

    public enum ParagraphFirstLineIndent
    {
        None,
        Indented,
        Hanging
    }

    public enum ParagraphLineSpacing
    {
        Single,
        Sesquialteral,
        Double,
        Multiple,
        Exactly,
        AtLeast
    }

    public enum WidthUnitType
    {
        Nil,
        Auto,
        FiftiethsOfPercent,
        ModelUnits
    }

    public enum TableLayoutType
    {
        Fixed,
        Autofit
    }
}

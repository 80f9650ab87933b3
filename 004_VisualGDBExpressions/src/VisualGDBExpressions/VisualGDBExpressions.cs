/*
 * Provides a debugger-neutral model of watch expressions: an evaluator creates IExpression objects
 * that expose type facts, a formatted ExpressionValue and an IExpressionChildProvider for
 * expandable tree rows. Filters first probe an expression for a score and then attach a
 * replacement, usually a StaticExpressionFilter that overrides chosen properties and forwards the
 * rest to the wrapped expression. Child providers hand back children by index range.
 * ArrayChildProvider builds element expressions on demand through the evaluator from a format
 * string, and VirtualExpressionNode fills in synthetic rows with a fixed name and text.
 * ExpressionValue subclasses turn values into text, and Integral handles width masking, sign and
 * radix.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System;

namespace VisualGDBExpressions
{
    /// <summary>
    /// A generic API for querying expressions and generating Immediate/Watch/Autos/Locals-friendly representations.
    /// </summary>
    #region Core Interfaces

    public interface IExpressionEvaluator
    {
        ExpressionValue EvaluateExpression(string exp, string typeHint);
        /// <summary>
        /// ArrayChildProvider calls this with only the expression text and treats a null result as
        /// an element that could not be created, putting a placeholder node in its place.
        /// </summary>
        IExpression CreateExpression(string exp, bool filter = false);

        /// <summary>
        /// Evaluate the subexpression with the context of the original expression.
        /// </summary>
        ExpressionValue EvaluateSubExpression(IExpression exp, string subexp, string typeHint);
    }

    
    public interface IExpression
    {
        string ShortName { get; }
        string Type { get; }
        bool HasRawStringValue { get; }
        string GetRawStringValue(ExpressionValue cachedValue);
        bool IsArray { get; }
        bool IsPointer { get; }
        bool IsCharacterArray { get; }
        int Size { get; }
        ExpressionValue Value { get; }
        AccessType AccessType { get; }
        DataOrCode DataOrCode { get; }
        string FullNameForEvaluator { get; }
        string TryGetFullName();
        bool TrySetValue(string value, out string error);
        IExpressionChildProvider Children { get; }

    }
    #endregion
    #region Basic Enums
    public enum AccessType
    {
        Unspecified, Private, Protected, Public, Internal
    }

    public enum DataOrCode
    {
        Data, Code
    }
    #endregion

    #region Expression value support
    
    /// <summary>
    /// The parameterless ToString delegates to ToString(10), so subclasses only implement the radix
    /// overload and plain string conversion yields decimal.
    /// </summary>
    public abstract class ExpressionValue
    {
        /// <summary>
        /// Returns the stored text unchanged whatever radix is asked for.
        /// </summary>
        public class Custom : ExpressionValue
        {
            string _Value;
            public Custom(string val)
            {
                _Value = val;
            }

            public override string ToString(int radix)
            {
                return _Value;
            }
        }

        /// <summary>
        /// Keeps the raw bits in a ulong; the width, signedness, hex forcing and suffix given at
        /// construction decide how ToString renders them.
        /// </summary>
        public class Integral : ExpressionValue
        {
            ulong _Value;
            bool _Signed;
            int _SizeInBits;
            string _Suffix;
            bool _ForceHex;
            public Integral(ulong val, bool isSigned, int sizeInBits, bool forceHex, string suffix)
            {
                _Value = val;
                _Signed = isSigned;
                _SizeInBits = sizeInBits;
                _Suffix = suffix;
                _ForceHex = forceHex;
            }
            public string Suffix { get { return _Suffix; } }
            public ulong Value { get { return _Value; } }
            public override string ToString(int radix)
            {
                // For widths 1..63 this gives the low-bit mask, e.g. 8 bits -> 0xFF. A shift by 64
                // wraps to a shift by 0 in C#, giving 1 - 1 = 0, and width 0 also gives 0, so both
                // cases are replaced by a full 64-bit mask.
                ulong Mask = (((ulong)1) << _SizeInBits) - 1;
                if (_SizeInBits == 64)
                    Mask = ulong.MaxValue;
                else if (_SizeInBits == 0)
                    Mask = ulong.MaxValue;

                string Ret;

                ulong P = _Value & Mask;

                // Any radix other than 16 (for example 8) falls back to decimal unless hex is
                // forced.
                if (radix == 16 || _ForceHex)
                {
                    // Pads to the number of hex digits the width needs: 8 bits -> 2 digits, 10
                    // bits -> 3, 64 bits -> 16. An 8-bit value 10 prints as "0x0a". Width 0 gives
                    // "x0", which adds no padding.
                    int Digits = (_SizeInBits + 3) / 4;
                    string Format = "0x{0:x" + Digits.ToString() + "}";
                    Ret = string.Format(Format, P);
                }
                else if (!_Signed)
                    Ret = string.Format("{0}", P);
                else
                {
                    // At width 0 the shift count is -1, which C# wraps to 63, so the top bit of
                    // the ulong acts as the sign bit.
                    ulong SignBit = ((ulong)1) << (_SizeInBits - 1);
                    bool Negative = (_Value & SignBit) != 0;
                    // A negative value is printed as the two's-complement negation kept within the
                    // width: for 8 bits, 0xFE -> (0 - 0xFE) & 0xFF = 2, shown as "-2".
                    if (!Negative)
                        Ret = string.Format("{0}", P);
                    else
                        Ret = string.Format("-{0}", (((ulong)0) - P) & Mask);
                }

                // A null suffix adds nothing; otherwise the suffix follows the digits in the hex
                // form and in both decimal forms.
                if (_Suffix == null)
                    return Ret;
                else
                    return Ret + _Suffix;
            }
        }

        /// <summary>
        /// Holds text that is already formatted, such as an aggregate's value, and returns it
        /// verbatim for every radix.
        /// </summary>
        public class Composite : ExpressionValue
        {
            string _ExactText;

            public Composite(string exactText)
            {
                _ExactText = exactText;
            }

            public override string ToString(int radix)
            {
                return _ExactText;
            }
        }

        public override string ToString()
        {
            return ToString(10);
        }

        public abstract string ToString(int radix);
    }
    #endregion

    #region Expression decorators/filters

    public interface IExpressionFilter
    {
        /// <summary>
        /// Probe if this filter can handle a specific expression.
        /// </summary>
        /// <param name="expr">Expression in question.</param>
        /// <param name="evaluator">Evaluator that created the expression.</param>
        /// <param name="score">Score of this filter. The highest score will always be taken.
        /// A score can be dynamic, for example TypeListBasedExpressionFilter returns its default score if the expression matched and 0 if it did not.</param>
        /// <returns>True if the filter can handle this expression.</returns>
        bool Probe(IExpression expr, IExpressionEvaluator evaluator, out int score);

        /// <summary>
        /// The returned expression takes the place of the one passed in.
        /// TypeListBasedExpressionFilter returns null here when the type does not match.
        /// </summary>
        IExpression Attach(IExpression expr, IExpressionEvaluator evaluator);
    }

    /// <summary>
    /// Decorator in which each public override field left null (or false) means "forward to the
    /// wrapped expression". Type, size, the array, pointer and char-array flags, access, full names
    /// and TrySetValue always forward.
    /// </summary>
    public class StaticExpressionFilter : IExpression
    {
        IExpression _BaseExpr;
        public ExpressionValue ValueOverride;
        public bool ForceChildrenOverride;
        public IExpressionChildProvider ChildrenOverride;
        public string ShortNameOverride;
        public string RawStringValueOverride; 

        public StaticExpressionFilter(IExpression expr)
        {
            _BaseExpr = expr;
        }

        public string ShortName
        {
            get { return ShortNameOverride != null ? ShortNameOverride : _BaseExpr.ShortName; }
        }

        public string Type
        {
            get { return _BaseExpr.Type; }
        }

        /// <summary>
        /// Null and empty input come back unchanged. For example, the text "a\nb" wrapped in double
        /// quotes becomes a, a newline, then b, while text without quotes on both ends is returned
        /// as it is.
        /// </summary>
        public static string RemoveQuotesAndUnescape(string str)
        {
            if (string.IsNullOrEmpty(str))
                return str;

            if (str.Length < 2 || str[0] != '"' || str[str.Length - 1] != '"')
                return str; //Not a string

            // Only text wrapped in double quotes on both ends is unescaped; a single '"' is
            // returned as it is.
            return Regex.Unescape(str.Substring(1, str.Length - 2));
        }

        public bool HasRawStringValue
        {
            get
            {
                // A raw string override makes this true even when the wrapped expression has no
                // raw string, and GetRawStringValue below returns that same override.
                if (RawStringValueOverride != null)
                    return true;
                return _BaseExpr.HasRawStringValue;
            }
        }

        public string GetRawStringValue(ExpressionValue cachedValue)
        {
            if (RawStringValueOverride != null)
                return RawStringValueOverride;
            return _BaseExpr.GetRawStringValue(cachedValue);
        }

        public bool IsArray
        {
            get { return _BaseExpr.IsArray; }
        }

        public bool IsPointer
        {
            get { return _BaseExpr.IsPointer; }
        }

        public bool IsCharacterArray
        {
            get { return _BaseExpr.IsCharacterArray; }
        }

        public int Size
        {
            get { return _BaseExpr.Size; }
        }

        public ExpressionValue Value
        {
            get { return ValueOverride != null ? ValueOverride : _BaseExpr.Value; }
        }

        public AccessType AccessType
        {
            get { return _BaseExpr.AccessType; }
        }

        public DataOrCode DataOrCode
        {
            get { return _BaseExpr.DataOrCode; }
        }

        public string FullNameForEvaluator
        {
            get { return _BaseExpr.FullNameForEvaluator; }
        }

        public string TryGetFullName()
        {
            return _BaseExpr.TryGetFullName();
        }

        public bool TrySetValue(string value, out string error)
        {
            return _BaseExpr.TrySetValue(value, out error);
        }

        public IExpressionChildProvider Children
        {
            get
            {
                // ForceChildrenOverride lets a null ChildrenOverride take effect, which hides the
                // wrapped expression's children by reporting no child provider.
                if(ChildrenOverride != null || ForceChildrenOverride)
                    return ChildrenOverride;
                else
                    return _BaseExpr.Children;
            }
        }        
    }
    #endregion

    #region Expression children support

    public interface IExpressionChildProvider
    {
        bool ChildrenAvailable { get; }

        /// <summary>
        /// Return a number of children and optionally a list of additionally queried children.
        /// If this function returns i.e. 3, but returns additional children (indexed 3..5), 
        /// these 3 children will be merged with these properties.
        /// This is required to ensure that the member number stays stable, e.g. for tables.
        /// </summary>
        int QueryChildrenCount(out ExpressionChildRange additionallyReturnedChildren);

        /// <summary>
        /// Return child expressions in a given index range.
        /// Note that returned child IndexRange and childCount can be different: e.g., you might be asked for items 5-10,
        /// but because you know that children 8-18 are a part of the same structure, you can return items 8-18.
        /// This helps avoid the need to return a large number of children at a time
        /// </summary>
        ExpressionChildRange QueryChildren(int firstChild, int childCount);
    }


    /// <summary>
    /// FirstChildIndex is the position of Children[0] in the parent's full child list. It can
    /// differ from the index that was requested, so callers must place children using this value.
    /// </summary>
    public class ExpressionChildRange
    {
        public int FirstChildIndex;
        public List<IExpression> Children;
    }

    #endregion

    #region Basic implementations of interfaces

    /// <summary>
    /// A simple filter record that contains a filter and a list of types it applies to.
    /// </summary>
    public class ExpressionFilterRecord
    {
        public IExpressionFilter Filter;
        /// <summary>
        /// Type names the filter applies to. TypeListBasedExpressionFilter treats a name ending in
        /// "&lt;" as a prefix for template instances.
        /// </summary>
        public List<string> Triggers = new List<string>();
    }

    /// <summary>
    /// An implementation of IExpressionChildProvider that decorates an expression with a static set of children.
    /// </summary>
    public class StaticChildProvider : IExpressionChildProvider
    {
        List<IExpression> _Expressions;
        /// <summary>
        /// Keeps the caller's list by reference, so later changes to that list show up in the
        /// children; a null list counts as having no children.
        /// </summary>
        public StaticChildProvider(List<IExpression> children)
        {
            _Expressions = children;
        }
        /// <summary>
        /// The params form copies the arguments into a new list that this provider owns.
        /// </summary>
        public StaticChildProvider(params IExpression[] children)
        {
            _Expressions = new List<IExpression>(children);
        }

        public bool ChildrenAvailable
        {
            get { return _Expressions != null && _Expressions.Count > 0; }
        }

        public int QueryChildrenCount(out ExpressionChildRange additionallyQueriedChildren)
        {
            additionallyQueriedChildren = null;
            if (_Expressions == null)
                return 0;

            return _Expressions.Count;
        }

        /// <summary>
        /// Ignores the requested range and returns every child starting at index 0. The interface
        /// allows this because callers place the children by FirstChildIndex.
        /// </summary>
        public ExpressionChildRange QueryChildren(int firstChild, int childCount)
        {
            if (_Expressions == null)
                return null;

            ExpressionChildRange Ret = new ExpressionChildRange();
            Ret.FirstChildIndex = 0;
            Ret.Children = _Expressions;
            return Ret;
        }
    }

    /// <summary>
    /// An implementation of IExpressionChildProvider that returns an array (item 0 in this case is the node holding the actual members).
    /// </summary>
    public class ArrayChildProvider: IExpressionChildProvider
    {
        /// <summary>
        /// Child 0 is _ActualMembersNode; child i &gt; 0 is array element i - 1, built from
        /// _ExpressionFormat.
        /// </summary>
        IExpression _ActualMembersNode;
        string _ExpressionFormat;
        int _FirstIndex;
        int _ItemCount;
        IExpressionEvaluator _Evaluator;

        public ArrayChildProvider(IExpressionEvaluator evaluator, string expressionFormat, int firstIndex, int itemCount, IExpression actualMembersNode)
        {
            _ActualMembersNode = actualMembersNode;
            _Evaluator = evaluator;
            _ExpressionFormat = expressionFormat;
            _FirstIndex = firstIndex;
            _ItemCount = itemCount;
        }

        public bool ChildrenAvailable
        {
            get { return true; }
        }

        public int QueryChildrenCount(out ExpressionChildRange additionallyReturnedChildren)
        {
            additionallyReturnedChildren = null;
            return _ItemCount + 1; // +1 for the artificial item
        }

        /// <summary>
        /// Example: with format "arr[{0}]", QueryChildren(0, 3) returns the members node, then
        /// arr[0] shown as "[0]" and arr[1] shown as "[1]". Each element is created through the
        /// evaluator on every call and is not cached.
        /// </summary>
        public ExpressionChildRange QueryChildren(int firstChild, int childCount)
        {
            ExpressionChildRange Ret = new ExpressionChildRange() { FirstChildIndex = firstChild, Children = new List<IExpression>() };

            for (int i = firstChild; i < firstChild + childCount; i++)
                if (i == 0)
                    Ret.Children.Add(_ActualMembersNode);
                else
                {
                    string SubexpName = string.Format(_ExpressionFormat, i - 1);
                    IExpression Item = _Evaluator.CreateExpression(SubexpName);
                    // A placeholder keeps one entry per requested index, so the list stays aligned
                    // with FirstChildIndex even when an element cannot be created.
                    if(Item == null)
                        Item = new VirtualExpressionNode("?", "???");
                    else 
                    {
                        StaticExpressionFilter Filter = new StaticExpressionFilter(Item);
                        Filter.ShortNameOverride = string.Format("[{0}]", i - 1);
                        Item = Filter;
                    }
                    Ret.Children.Add(Item);
                }

            return Ret;
        }
    }

    /// <summary>
    /// A filter class that triggers on any value from a string list.
    /// </summary>
    public abstract class TypeListBasedExpressionFilter : IExpressionFilter
    {
        List<string> _SupportedTypes;
        /// <summary>
        /// Protected so subclasses can change the score that Probe reports on a match.
        /// </summary>
        protected int DefaultScore = 100;

        protected TypeListBasedExpressionFilter(params string[] supportedTypes)
        {
            _SupportedTypes = new List<string>(supportedTypes);
        }

        /// <summary>
        /// Builds a new record on each access, but its Triggers is this filter's own list and not a
        /// copy.
        /// </summary>
        public ExpressionFilterRecord Record
        {
            get 
            {
                ExpressionFilterRecord Ret = new ExpressionFilterRecord();
                Ret.Filter = this;
                Ret.Triggers = _SupportedTypes;
                return Ret;
            }
        }

        /// <summary>
        /// Strips a trailing "&amp;" and the spaces before it, then each leading "const " or
        /// "volatile ", before comparing. Example: "const std::vector&lt;int&gt; &amp;" -&gt;
        /// "const std::vector&lt;int&gt;" -&gt; "std::vector&lt;int&gt;", which matches the trigger
        /// "std::vector&lt;" as a prefix. Names without "&lt;" must match exactly.
        /// </summary>
        protected bool TypeMatches(string typeName)
        {
            if (typeName.EndsWith("&"))
                typeName = typeName.Substring(0, typeName.Length - 1).TrimEnd(' ');

            while(typeName.StartsWith("const ") || typeName.StartsWith("volatile "))
            {
                // The loop only runs when the name starts with a word followed by a space, so this
                // index is always found and the loop moves forward on each pass.
                int i = typeName.IndexOf(' ');
                if (i != -1)
                    typeName = typeName.Substring(i + 1);
            }

            foreach (string Supported in _SupportedTypes)
                if (Supported.EndsWith("<"))
                {
                    if (typeName.StartsWith(Supported))
                        return true;
                }
                else
                    if (typeName == Supported)
                        return true;
            return false;
        }

        /// <summary>
        /// Reports DefaultScore (100 unless a subclass changes it) on a match and 0 otherwise, so
        /// among several matching filters the caller can prefer the highest score.
        /// </summary>
        public bool Probe(IExpression expr, IExpressionEvaluator evaluator, out int score)
        {
            if (TypeMatches(expr.Type))
            {
                score = DefaultScore;
                return true;
            }
            else
            {
                score = 0;
                return false;
            }
        }

        /// <summary>
        /// Checks the type again so that DoAttach only ever sees matching expressions, even if
        /// Attach is called without a matching Probe first.
        /// </summary>
        public IExpression Attach(IExpression expr, IExpressionEvaluator evaluator)
        {
            if (!TypeMatches(expr.Type))
                return null;
            return DoAttach(expr, evaluator);
        }

        /// <summary>
        /// Subclasses build the decorated expression here and can rely on the type having already
        /// matched.
        /// </summary>
        protected abstract IExpression DoAttach(IExpression expr, IExpressionEvaluator evaluator);
    }
    #endregion

    #region Toolchain-specific providers
    /// <summary>
    /// Each record pairs a filter with the type names that should trigger it.
    /// </summary>
    public interface IExpressionFilterFactory
    {
        /// <summary>
        /// This function is supposed to return a set of expression filters.
        /// </summary>
        IEnumerable<ExpressionFilterRecord> CreateExpressionFilters();

    }
    #endregion

    #region Simple helper expressions
    /// <summary>
    /// A synthetic row that is not tied to the evaluator. It has an empty type, no full name, no
    /// raw string, size 0 and no flags set, and it cannot be edited.
    /// </summary>
    public class VirtualExpressionNode : IExpression
    {
        public string FixedName;
        public ExpressionValue FixedValue;
        public IExpressionChildProvider FixedChildren;

        public VirtualExpressionNode(string name, string value, IExpressionChildProvider children = null)
        {
            FixedName = name;
            // Wrapping the text in Custom makes it display verbatim in every radix.
            FixedValue = new ExpressionValue.Custom(value);
            FixedChildren = children;
        }

        public string ShortName
        {
            get { return FixedName; }
        }

        public string Type
        {
            get { return ""; }
        }

        public bool HasRawStringValue
        {
            get { return false; }
        }

        public string GetRawStringValue(ExpressionValue cachedValue)
        {
            return null;
        }

        public bool IsArray
        {
            get { return false; }
        }

        public bool IsPointer
        {
            get { return false; }
        }

        public bool IsCharacterArray
        {
            get { return false; }
        }

        public int Size
        {
            get { return 0; }
        }

        public ExpressionValue Value
        {
            get { return FixedValue; }
        }

        public AccessType AccessType
        {
            get { return AccessType.Unspecified; }
        }

        public DataOrCode DataOrCode
        {
            get { return DataOrCode.Data; }
        }

        public string FullNameForEvaluator
        {
            get { return null; }
        }

        public string TryGetFullName()
        {
            return null;
        }

        /// <summary>
        /// Always fails with a fixed message, because the node has no evaluator expression that
        /// could be assigned.
        /// </summary>
        public bool TrySetValue(string value, out string error)
        {
            error = "Not supported";
            return false;
        }

        public IExpressionChildProvider Children
        {
            get { return FixedChildren; }
        }
    }
    #endregion
}

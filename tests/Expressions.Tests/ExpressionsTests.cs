/*
 * Tests the expression display layer: integer formatting, filters that override parts of an
 * expression, child providers for fixed lists and arrays, and type-based filter matching. Expr
 * supplies a fixed type name. Evaluator resolves only the expressions placed in its Known table
 * and returns null for any other text. FooFilter attaches to "Foo" and "vector<" types by wrapping
 * the expression in a StaticExpressionFilter with a marked short name.
 */
using System.Collections.Generic;
using VisualGDBExpressions;
using Xunit;

namespace Expressions.Tests
{
    /// <summary>A debugger-side expression with fixed type, name, value and children.</summary>
    class Expr : VirtualExpressionNode, IExpression
    {
        /// <summary>
        /// Public and settable so the filter tests can probe one node class with different type
        /// strings; Type hides the base member to return it.
        /// </summary>
        public string TypeName = "int";
        public Expr(string name, string value = "", IExpressionChildProvider children = null) : base(name, value, children) { }
        public new string Type { get { return TypeName; } }
    }

    /// <summary>An evaluator as the debugger hands one in: it knows the expressions in its table.</summary>
    class Evaluator : IExpressionEvaluator
    {
        public Dictionary<string, IExpression> Known = new Dictionary<string, IExpression>();
        /// <summary>
        /// Both evaluate methods return null; of this class, only CreateExpression is used by the
        /// tests.
        /// </summary>
        public ExpressionValue EvaluateExpression(string exp, string typeHint) { return null; }
        public ExpressionValue EvaluateSubExpression(IExpression exp, string subexp, string typeHint) { return null; }
        public IExpression CreateExpression(string exp, bool filter = false)
        {
            IExpression e;
            // Text missing from Known yields null, which the array provider shows as a "?"
            // placeholder.
            return Known.TryGetValue(exp, out e) ? e : null;
        }
    }

    class FooFilter : TypeListBasedExpressionFilter
    {
        public FooFilter() : base("Foo", "vector<") { }
        protected override IExpression DoAttach(IExpression expr, IExpressionEvaluator evaluator)
        {
            // The fixed short name lets tests see that DoAttach ran and that Attach returned its
            // result.
            return new StaticExpressionFilter(expr) { ShortNameOverride = "attached" };
        }
    }

    public class ExpressionsTests
    {
        /// <summary>
        /// Formats an Integral of the given bit width in the given radix, with optional forced hex
        /// and an optional suffix.
        /// </summary>
        static string Text(ulong v, bool signed, int bits, int radix = 10, bool forceHex = false, string suffix = null)
        {
            return new ExpressionValue.Integral(v, signed, bits, forceHex, suffix).ToString(radix);
        }

        [Fact]
        public void IntegralTextFollowsSignWidthRadixAndSuffix()
        {
            // A 32-bit 0xFFFFFFFF reads as -1 when signed. Hex pads to the width: 12 bits gives
            // three digits, "0x00a", and 0x1FF is cut to 8 bits as 0xff. forceHex overrides radix
            // 10 and pads 32 bits to eight digits. A suffix is appended, and an empty one adds
            // nothing. Width 0 treats the value as a full 64-bit one, so ulong.MaxValue - 1 signed
            // gives -2.
            Assert.Equal("-1", Text(0xFFFFFFFF, true, 32));
            Assert.Equal("4294967295", Text(0xFFFFFFFF, false, 32));
            Assert.Equal("5", Text(5, true, 32));
            Assert.Equal("0x00a", Text(10, false, 12, 16));
            Assert.Equal("0xff", Text(0x1FF, false, 8, 16));
            Assert.Equal("0x0000000a", Text(10, true, 32, 10, true));
            Assert.Equal("10u", Text(10, false, 32, 10, false, "u"));
            Assert.Equal("10", Text(10, false, 32, 10, false, ""));
            Assert.Equal("0xffffffffffffffffULL", Text(ulong.MaxValue, false, 64, 16, false, "ULL"));
            Assert.Equal("-1", Text(ulong.MaxValue, true, 64));
            Assert.Equal("18446744073709551615", Text(ulong.MaxValue, false, 0));
            Assert.Equal("-2", Text(ulong.MaxValue - 1, true, 0));
        }

        [Fact]
        public void StaticFilterOverridesFallBackToTheBaseExpression()
        {
            var children = new StaticChildProvider(new Expr("c"));
            var baseExpr = new Expr("base", "1", children);
            var filter = new StaticExpressionFilter(baseExpr);
            // Without overrides, every member reads through to the base expression, and a raw
            // string value is absent.
            Assert.Equal("base", filter.ShortName);
            Assert.Equal("1", filter.Value.ToString());
            Assert.False(filter.HasRawStringValue);
            Assert.Null(filter.GetRawStringValue(null));
            Assert.Same(children, filter.Children);

            var other = new StaticChildProvider();
            filter.ShortNameOverride = "shown";
            filter.ValueOverride = new ExpressionValue.Composite("{...}");
            filter.RawStringValueOverride = "raw";
            filter.ChildrenOverride = other;
            Assert.Equal("shown", filter.ShortName);
            Assert.Equal("{...}", filter.Value.ToString());
            Assert.True(filter.HasRawStringValue);
            Assert.Equal("raw", filter.GetRawStringValue(null));
            Assert.Same(other, filter.Children);

            // Clearing ChildrenOverride falls back to the base children. Once
            // ForceChildrenOverride is set, the null override itself is returned instead.
            filter.ChildrenOverride = null;
            Assert.Same(children, filter.Children);
            filter.ForceChildrenOverride = true;
            Assert.Null(filter.Children);
        }

        [Fact]
        public void RemoveQuotesAndUnescapeOnlyTouchesQuotedText()
        {
            // Only text that both starts and ends with a quote is stripped and unescaped, with \"
            // becoming a quote and \n a newline. Unquoted, half-quoted, empty and null input come
            // back unchanged.
            Assert.Equal("a\"b\n", StaticExpressionFilter.RemoveQuotesAndUnescape("\"a\\\"b\\n\""));
            Assert.Equal("abc", StaticExpressionFilter.RemoveQuotesAndUnescape("abc"));
            Assert.Equal("\"abc", StaticExpressionFilter.RemoveQuotesAndUnescape("\"abc"));
            Assert.Equal("", StaticExpressionFilter.RemoveQuotesAndUnescape(""));
            Assert.Null(StaticExpressionFilter.RemoveQuotesAndUnescape(null));
        }

        [Fact]
        public void StaticChildProviderReturnsTheWholeList()
        {
            ExpressionChildRange extra;
            // A null list counts as zero children, reports them as unavailable, and any query
            // returns null.
            var empty = new StaticChildProvider((List<IExpression>)null);
            Assert.Equal(0, empty.QueryChildrenCount(out extra));
            Assert.False(empty.ChildrenAvailable);
            Assert.Null(empty.QueryChildren(0, 1));

            var list = new List<IExpression> { new Expr("a"), new Expr("b") };
            var provider = new StaticChildProvider(list);
            Assert.Equal(2, provider.QueryChildrenCount(out extra));
            Assert.Null(extra);
            // Any query returns the whole list starting at index 0, whatever start and count were
            // asked for.
            var range = provider.QueryChildren(1, 1);
            Assert.Equal(0, range.FirstChildIndex);
            Assert.Same(list, range.Children);
        }

        [Fact]
        public void ArrayChildProviderBuildsItemNodesThroughTheEvaluator()
        {
            var evaluator = new Evaluator();
            evaluator.Known["arr[0]"] = new Expr("arr[0]", "7");
            evaluator.Known["arr[2]"] = new Expr("arr[2]", "9");
            var members = new Expr("[members]");
            // Child 0 is the members node, followed by items 0 to 2, so the count is 4. Each item
            // is created through the evaluator by formatting "arr[{0}]" and is shown as "[i]".
            // arr[1] is not in Known, so it appears as "?" with value "???". Querying from 3
            // returns just item 2, tagged with first index 3.
            var provider = new ArrayChildProvider(evaluator, "arr[{0}]", 0, 3, members);

            ExpressionChildRange extra;
            Assert.Equal(4, provider.QueryChildrenCount(out extra));
            var range = provider.QueryChildren(0, 4);
            Assert.Equal(0, range.FirstChildIndex);
            Assert.Same(members, range.Children[0]);
            Assert.Equal("[0]", range.Children[1].ShortName);
            Assert.Equal("7", range.Children[1].Value.ToString());
            Assert.Equal("?", range.Children[2].ShortName);
            Assert.Equal("???", range.Children[2].Value.ToString());
            Assert.Equal("[2]", range.Children[3].ShortName);

            range = provider.QueryChildren(3, 1);
            Assert.Equal(3, range.FirstChildIndex);
            Assert.Equal("9", Assert.Single(range.Children).Value.ToString());
        }

        [Fact]
        public void TypeListFilterMatchesQualifiedAndTemplateTypes()
        {
            var filter = new FooFilter();
            int score;
            // Types match after const and volatile qualifiers and reference marks are ignored, and
            // "vector<" matches template instances by prefix. A match scores 100.
            foreach (string type in new[] { "Foo", "const Foo &", "const volatile Foo", "Foo&", "vector<int>" })
            {
                var expr = new Expr("x") { TypeName = type };
                Assert.True(filter.Probe(expr, null, out score), type);
                Assert.Equal(100, score);
                Assert.Equal("attached", filter.Attach(expr, null).ShortName);
            }

            var bar = new Expr("x") { TypeName = "Bar" };
            // A miss scores 0, and Attach returns null for a type the filter does not match.
            Assert.False(filter.Probe(bar, null, out score));
            Assert.Equal(0, score);
            Assert.Null(filter.Attach(bar, null));

            // Record.Triggers is read live by Probe, so adding "Bar" to it makes Bar match from
            // then on.
            var record = filter.Record;
            Assert.Same(filter, record.Filter);
            record.Triggers.Add("Bar");
            Assert.True(filter.Probe(bar, null, out score));
        }

        [Fact]
        public void VirtualNodeRefusesToSetItsValue()
        {
            string error;
            // A virtual node has no debugger value to write, so setting fails with the fixed
            // message "Not supported".
            Assert.False(new VirtualExpressionNode("n", "v").TrySetValue("1", out error));
            Assert.Equal("Not supported", error);
        }
    }
}

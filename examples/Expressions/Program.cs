/*
 * Turns each command-line number into an integral ExpressionValue of the given width and
 * signedness and prints its decimal and hex forms. It then lists the numbers as children through
 * an ArrayChildProvider, whose evaluator resolves names of the form "values[i]".
 */
using System;
using System.Collections.Generic;
using VisualGDBExpressions;

namespace Expressions
{
    /// <summary>Plays the debugger: "values[i]" evaluates to the i-th number of the command line.</summary>
    class ArrayEvaluator : IExpressionEvaluator
    {
        readonly List<ExpressionValue> _Values;
        public ArrayEvaluator(List<ExpressionValue> values) { _Values = values; }

        /// <summary>
        /// Accepts only "values[N]": the 7-character prefix is cut off and trailing ']' trimmed, so
        /// "values[2]" gives "2]" and then 2. An index equal to or above the count gives null;
        /// filter is not used.
        /// </summary>
        public IExpression CreateExpression(string exp, bool filter = false)
        {
            int index;
            if (!exp.StartsWith("values[") || !int.TryParse(exp.Substring(7).TrimEnd(']'), out index) || index >= _Values.Count)
                return null;
            var node = new VirtualExpressionNode(exp, "");
            // The node's value is the stored number itself, without evaluating anything.
            node.FixedValue = _Values[index];
            return node;
        }

        /// <summary>
        /// Both return null; only CreateExpression resolves names.
        /// </summary>
        public ExpressionValue EvaluateExpression(string exp, string typeHint) { return null; }
        public ExpressionValue EvaluateSubExpression(IExpression exp, string subexp, string typeHint) { return null; }
    }

    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: Expressions.exe <bits> signed|unsigned <number> ...");
                return 1;
            }
            int bits = int.Parse(args[0]);
            // Any word other than "signed" means unsigned.
            bool signed = args[1] == "signed";
            var values = new List<ExpressionValue>();
            for (int i = 2; i < args.Length; i++)
            {
                // Negative numbers are parsed as long and kept as their two's-complement bits, so
                // "-1" becomes 0xFFFFFFFFFFFFFFFF; others are parsed as ulong.
                ulong raw = args[i].StartsWith("-") ? unchecked((ulong)long.Parse(args[i])) : ulong.Parse(args[i]);
                var value = new ExpressionValue.Integral(raw, signed, bits, false, null);
                values.Add(value);
                Console.WriteLine("{0}: decimal {1}, hex {2}", args[i], value.ToString(10), value.ToString(16));
            }

            // Child 0 holds the members; one more child is asked for than there are numbers.
            var provider = new ArrayChildProvider(new ArrayEvaluator(values), "values[{0}]", 0, values.Count + 1, new VirtualExpressionNode("[members]", "{...}"));
            ExpressionChildRange extra;
            // The extra range reported is not used.
            int count = provider.QueryChildrenCount(out extra);
            Console.WriteLine("children: {0}", count);
            foreach (IExpression child in provider.QueryChildren(0, count).Children)
                Console.WriteLine("  {0} = {1}", child.ShortName, child.Value.ToString(10));
            return 0;
        }
    }
}

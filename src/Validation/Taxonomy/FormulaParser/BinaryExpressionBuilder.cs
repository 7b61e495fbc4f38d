/*
 * Builds an expression tree from a space-separated formula string by shunting-yard parsing. Parse
 * lowercases each token and dispatches it to one of the Process methods. Binary operators and open
 * brackets or functions go on the operator stack, and parsed values and built subtrees go on the
 * operand stack. A third stack counts the arguments of each open bracket or function. DoBinary
 * pops operands and pushes the node it builds, so the stacks are shared state across the whole
 * parse, and Parse does not clear them at its start. A well-formed formula leaves exactly one tree
 * on the operand stack.
 */
namespace Validation.Taxonomy.FormulaParser
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    using EnsureThat;

    internal sealed class BinaryExpressionBuilder
    {
        /// <summary>
        /// Tokens are matched after lowercasing, and function tokens carry their opening bracket,
        /// so "max(" is one token and a space must separate it from its first argument.
        /// </summary>
        public const string LeftBracket = "(";
        public const string RightBracket = ")";
        public const string AnyOperatorLowerCase = "any(";
        public const string AnyPresentOperatorLowerCase = "anypresent(";
        public const string SumOperatorLowerCase = "sum(";
        public const string LikeOperatorLowerCase = "like";
        public const string AbsOperatorLowerCase = "abs(";
        /// <summary>
        /// Lazily captures the text between the braces, so "empty{0}" yields the fallback text "0".
        /// </summary>
        private readonly string EmptyValueStringPattern = @"empty\{(?<fallbackValue>.*?)\}";
        /// <summary>
        /// Matches "sum(" followed only by optional whitespace and ")", which means a sum with no
        /// arguments.
        /// </summary>
        private readonly string EmptySumPattern = @"sum\(\s*\)";

        /// <summary>
        /// Holds binary operators, plain "(" and open function tokens until a later operator,
        /// comma, bracket or the end of input reduces them.
        /// </summary>
        private readonly Stack<string> _operatorStack = new Stack<string>();
        /// <summary>
        /// Holds value elements and built subtrees; every reduction pops its operands here and
        /// pushes one node back.
        /// </summary>
        private readonly Stack<IExpressionElement> _operandStack = new Stack<IExpressionElement>();
        /// <summary>
        /// One entry for each open "(" or function, counting the arguments ended so far by commas
        /// and the closing bracket.
        /// </summary>
        private readonly Stack<OperatorOperandCount> _operatorOperandStack = new Stack<OperatorOperandCount>();

        public IExpressionElement Parse(string formula)
        {
            Ensure.That(formula, nameof(formula)).IsNotNull();
            // Empty sums are replaced before splitting because "sum( )" would otherwise count one
            // argument at ")" with no operand pushed. Tokens must be separated by spaces, so "a+b"
            // arrives as a single operand.
            foreach (var rawUnit in ReplaceEmptySums(formula).Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries))
            {
                var unit = rawUnit.ToLower();
                switch (unit)
                {
                    case "OR":
                    case "Or":
                    case "or":
                    case "AND":
                    case "And":
                    case "and":

                    case "=":
                    case "<>":
                    case "!=":
                    case "<":
                    case "<=":
                    case ">":
                    case ">=":

                    case "+":
                    case "-":
                    case "*":
                    case "/":
                    case LikeOperatorLowerCase:

                        ProcessOperator(unit);
                        break;

                    case ",":
                        ProcessComma();
                        break;

                    case ")":
                        ProcessRightBracket();
                        break;

                    case "(":
                    case AbsOperatorLowerCase:
                    case "max(":
                    case "min(":
                    case "if(":
                    case AnyOperatorLowerCase:
                    case AnyPresentOperatorLowerCase:
                    case SumOperatorLowerCase:

                        ProcessComplexOperator(unit);
                        break;

                    default:
                        // Operands use the raw token so their original case survives; only
                        // operator matching is done in lower case.
                        ProcessOperand(rawUnit);
                        break;
                }
            }

            // Reduces the operators still pending at the end of input, from top to bottom.
            while (_operatorStack.Count > 0)
            {
                DoBinary(_operatorStack.Pop());
            }

            // For example, "a b" leaves two operands, and "a +" fails earlier when DoBinary pops
            // from an empty stack.
            if (_operandStack.Count != 1)
            {
                throw new InvalidOperationException("FormulaExpression is not well formed");
            }

            return _operandStack.Peek();
        }

        private void ProcessOperator(string operatorName)
        {
            var precedenceLevel = GetPrecedence(operatorName);
            // Pops while the stacked operator binds at least as tightly, so equal levels group
            // from the left: "a - b - c" becomes (a - b) - c. Brackets and open functions rank at
            // 1 and stop the loop.
            while (_operatorStack.Count > 0 && precedenceLevel <= GetPrecedence(_operatorStack.Peek()))
            {
                DoBinary(_operatorStack.Pop());
            }

            _operatorStack.Push(operatorName);
        }

        /// <summary>
        /// Higher binds tighter: * and / at 1000, + and - at 100, comparisons at 10, and/or at 9.
        /// Open functions get 1, like an open bracket, so no operator pops past them.
        /// </summary>
        private int GetPrecedence(string op)
        {
            switch (op)
            {
                case AbsOperatorLowerCase:
                case "max(":
                case "min(":
                case AnyOperatorLowerCase:
                case AnyPresentOperatorLowerCase:
                case SumOperatorLowerCase:
                    // Open functions are never popped here; only their closing bracket reduces
                    // them.
                    return 1;
                case "if(":
                    return 8;
                case "or":
                case "and":
                    return 9;
                case "=":
                case "<>":
                case "!=":
                case "<":
                case "<=":
                case ">":
                case ">=":
                case LikeOperatorLowerCase:
                    return 10;
                case "+":
                case "-":
                    return 100;
                case "/":
                case "*":
                    return 1000;
                default:
                    return 1;
            }
        }

        private void ProcessRightBracket()
        {
            // Plain "(" is left out of this list, because it is discarded at its ")" rather than
            // reduced into a node.
            var complexOperators = new List<string>
            {
                AbsOperatorLowerCase,
                "max(",
                "if(",
                "min(",
                AnyOperatorLowerCase,
                AnyPresentOperatorLowerCase,
                SumOperatorLowerCase
            };

            // The closing bracket ends the last argument, so "max( a , b )" reaches a count of 2
            // here after the comma has counted 1.
            if (_operatorOperandStack.Count > 0)
            {
                _operatorOperandStack.Peek().OperandCount++;
            }

            // Reduces the binary operators inside the bracket until the matching opener is on top.
            while (_operatorStack.Count > 0 && !complexOperators.Contains(_operatorStack.Peek()) &&
                   _operatorStack.Peek() != LeftBracket)
            {
                DoBinary(_operatorStack.Pop());
            }

            // A ")" with no opener left on the stack ends here without changing anything.
            if (_operatorStack.Count == 0)
            {
                return;
            }
            if (complexOperators.Contains(_operatorStack.Peek()))
            {
                // Reducing the function builds its node and also pops its argument-count entry
                // inside DoBinary.
                DoBinary(_operatorStack.Pop());
            }
            else if (_operatorStack.Peek() == LeftBracket)
            {
                // A plain bracket produces no node; its opener and its count entry are both
                // dropped.
                _operatorStack.Pop();
                _operatorOperandStack.Pop();
            }
        }

        private void ProcessComma()
        {
            var complexOperators = new List<string>
            {
                LeftBracket,
                AbsOperatorLowerCase,
                "max(",
                "if(",
                "min(",
                AnyOperatorLowerCase,
                AnyPresentOperatorLowerCase,
                SumOperatorLowerCase
            };

            // Counts the argument that the comma ends; at top level, outside any bracket, Peek on
            // the empty count stack throws InvalidOperationException.
            _operatorOperandStack.Peek().OperandCount++;
            // Reduces the finished argument down to a single operand, stopping at the nearest open
            // bracket or function.
            while (_operatorStack.Count != 0 && !complexOperators.Contains(_operatorStack.Peek()))
            {
                DoBinary(_operatorStack.Pop());
            }
        }

        private void ProcessComplexOperator(string operatorName)
        {
            // Every open bracket or function gets a count entry, including "if(" and "abs(", whose
            // reductions pop fixed numbers of operands regardless of the count.
            _operatorOperandStack.Push(new OperatorOperandCount() { Operator = operatorName });
            _operatorStack.Push(operatorName);
        }

        private void ProcessOperand(string value)
        {
            // Operands are percent-decoded, so a literal that would otherwise be broken up by the
            // space split can be written as "%20".
            _operandStack.Push(GetOperandValue(Uri.UnescapeDataString(value)));
        }

        private IValueElement GetOperandValue(string valueString)
        {
            IValueElement result;
            // Order matters: an "empty{...}" wrapper is checked first, then a number, and only
            // then booleans, dates and strings.
            if (TryProcessEmptyValue(valueString, out result))
            {
                return result;
            }

            if (TryProcessNumericValue(valueString, out result))
            {
                return result;
            }

            return GetNonNumericValue(valueString);
        }

        private bool TryProcessEmptyValue(string valueString, out IValueElement result)
        {
            result = null;
            var match = Regex.Match(valueString, EmptyValueStringPattern, RegexOptions.Compiled);

            if (!match.Success)
            {
                return false;
            }

            // The fallback text is parsed again through GetOperandValue, so "empty{0}" becomes an
            // EmptyValue that wraps NumericValue 0.
            result = new EmptyValue(GetOperandValue(match.Groups["fallbackValue"].Value));

            return true;
        }

        private bool TryProcessNumericValue(string valueString, out IValueElement result)
        {
            result = null;

            // A value may carry a threshold after a colon: "5:0.01" gives NumericValue 5 with
            // threshold 0.01, and plain "5" gets threshold 0.
            var intervalParts = valueString.Split(':');
            decimal value;

            // NumberStyles.Any with the invariant culture accepts forms such as "1,000" (1000) or
            // "-2.5"; the text before the first colon decides whether the token counts as a
            // number.
            if (!decimal.TryParse(intervalParts.First(), NumberStyles.Any, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }

            // With more than two colon parts, only the first and the last are used; a last part
            // that is not a decimal makes ParseThreshold throw FormatException.
            result = intervalParts.Length > 1 ? new NumericValue(value, ParseThreshold(intervalParts.Last())) : new NumericValue(value, 0.0M);

            return true;
        }

        private decimal ParseThreshold(string threshold)
        {
            return decimal.Parse(threshold, CultureInfo.InvariantCulture);
        }

        private IValueElement GetNonNumericValue(string value)
        {
            IValueElement result;

            // Tried in order: a boolean first, then a date and time, and anything else becomes a
            // string.
            if (TryProcessBooleanValue(value, out result))
            {
                return result;
            }

            if (TryProcessDateTimeValue(value, out result))
            {
                return result;
            }

            return new StringValue(value);
        }

        private bool TryProcessBooleanValue(string valueString, out IValueElement result)
        {
            result = null;

            bool value;
            // bool.TryParse accepts "true" and "false" in any letter case, surrounded by optional
            // whitespace.
            if (!bool.TryParse(valueString, out value))
            {
                return false;
            }

            result = new BooleanValue(value);

            return true;
        }

        private bool TryProcessDateTimeValue(string valueString, out IValueElement result)
        {
            result = null;

            DateTime value;
            if (!DateTime.TryParse(valueString, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
            {
                return false;
            }

            result = new DateTimeValue(value);

            return true;
        }

        private void DoBinary(string operatorName)
        {
            // These sets classify the opening tokens that close with ")": "abs(" takes one
            // operand, "if(" takes three, and the rest take as many as their count entry holds.
            var unaryOps = new[] { AbsOperatorLowerCase };
            var conditionalOps = new[] { "if(" };
            var multioperandOps = new[] { "max(", "min(", AnyOperatorLowerCase, AnyPresentOperatorLowerCase, SumOperatorLowerCase };

            if (unaryOps.Contains(operatorName) || conditionalOps.Contains(operatorName) || multioperandOps.Contains(operatorName))
            {

                if (unaryOps.Contains(operatorName))
                {
                    // abs reduces exactly one operand and then pops its count entry.
                    var element = _operandStack.Pop();
                    var unaryOperation = new UnaryExpressionOperation(operatorName, element);
                    _operandStack.Push(unaryOperation);
                    _operatorOperandStack.Pop();
                }

                if (conditionalOps.Contains(operatorName))
                {
                    // Operands come off in reverse order of their push, so "if( c , t , f )" pops
                    // f, then t, then c.
                    var right = _operandStack.Pop();
                    var left = _operandStack.Pop();
                    var condition = _operandStack.Pop();
                    var conditionalOperation = new ConditionalOperation(condition, left, right);
                    _operandStack.Push(conditionalOperation);
                    _operatorOperandStack.Pop();
                }

                if (multioperandOps.Contains(operatorName))
                {
                    var operands = new List<IExpressionElement>();
                    // Pops as many operands as the count records, so the list is in reverse order:
                    // "max( a , b )" yields [b, a].
                    for (int i = 0; i < _operatorOperandStack.Peek().OperandCount; i++)
                    {
                        operands.Add(_operandStack.Pop());
                    }
                    var operation = new MultiElementOperation(operatorName.ToLower(), operands);
                    _operandStack.Push(operation);
                    _operatorOperandStack.Pop();
                }

                return;
            }

            // The right operand is on top, so it is popped first; "a - b" builds the node (a, b)
            // in source order.
            var rightValue = _operandStack.Pop();
            var leftValue = _operandStack.Pop();
            _operandStack.Push(new BinaryExpressionOperation(operatorName, leftValue, rightValue));
        }

        private string ReplaceEmptySums(string formula)
        {
            // Case-insensitive, so "SUM( )" also becomes the literal "0".
            return Regex.Replace(formula, EmptySumPattern, "0", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }
    }
}

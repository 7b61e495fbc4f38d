// Stands in for Telerik UI for WPF (not served by any registry here): the expression editor's
// parser and translator. Expressions are read into a tree (numbers, "strings", [fields], operators,
// function calls) and translated into a LINQ lambda whose fields are read from the item through
// its type descriptor, so a custom type descriptor's dynamic properties work.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Expression = System.Linq.Expressions.Expression;

namespace Telerik.Windows.Data
{
    public static class TypeExtensions
    {
        public static bool IsCompatibleWith(this Type source, Type target) => target.IsAssignableFrom(source);
    }
}

namespace Telerik.Windows.Controls.Expressions
{
    /// <summary>A category of the expression editor's field list: a data source and sub-categories.</summary>
    public class EditorCategorySourceModel
    {
        public string Name { get; set; }
        public object DataSource { get; set; }
        public ObservableCollection<EditorCategorySourceModel> Children { get; } = new ObservableCollection<EditorCategorySourceModel>();
    }

    /// <summary>The text box of the expression editor: a rich text box, named "RichTextBox" in its
    /// template, whose text is the expression.</summary>
    public class ExpressionTextBox : Control
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ExpressionTextBox),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        static ExpressionTextBox()
        {
            var box = new FrameworkElementFactory(typeof(RadRichTextBox), "RichTextBox");
            TemplateProperty.OverrideMetadata(typeof(ExpressionTextBox), new FrameworkPropertyMetadata(new ControlTemplate(typeof(ExpressionTextBox)) { VisualTree = box }));
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("RichTextBox") is RadRichTextBox box)
            {
                if (!string.IsNullOrEmpty(Text)) box.Insert(Text);
                box.DocumentContentChanged += (s, e) =>
                    Text = string.Concat(box.Document.EnumerateChildrenOfType<Telerik.Windows.Documents.Model.Span>().Select(span => span.Text));
            }
        }
    }
}

namespace Telerik.Windows.Controls
{
    using Telerik.Windows.Controls.Expressions;

    public partial class RadExpressionEditor
    {
        static RadExpressionEditor()
        {
            var textBox = new FrameworkElementFactory(typeof(ExpressionTextBox), "PART_ExpressionNodeEditor");
            textBox.SetBinding(ExpressionTextBox.TextProperty, new System.Windows.Data.Binding(nameof(ExpressionText))
            {
                RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent,
                Mode = System.Windows.Data.BindingMode.TwoWay
            });
            // The template here holds only the expression text box, two-way bound to
            // ExpressionText. Telerik's editor also shows lists of fields, functions and operators
            // to pick from.
            TemplateProperty.OverrideMetadata(typeof(RadExpressionEditor), new FrameworkPropertyMetadata(new ControlTemplate(typeof(RadExpressionEditor)) { VisualTree = textBox }));
        }
    }
}

namespace Telerik.Expressions
{
    /// <summary>A node of a parsed expression.</summary>
    public abstract class ExpressionNode
    {
    }

    public sealed class ConstantNode : ExpressionNode
    {
        public ConstantNode(object value) { Value = value; }
        public object Value { get; }
    }

    public sealed class FieldNode : ExpressionNode
    {
        public FieldNode(string name) { Name = name; }
        public string Name { get; }
    }

    public sealed class UnaryNode : ExpressionNode
    {
        public UnaryNode(string op, ExpressionNode operand) { Operator = op; Operand = operand; }
        public string Operator { get; }
        public ExpressionNode Operand { get; }
    }

    public sealed class BinaryNode : ExpressionNode
    {
        public BinaryNode(string op, ExpressionNode left, ExpressionNode right) { Operator = op; Left = left; Right = right; }
        public string Operator { get; }
        public ExpressionNode Left { get; }
        public ExpressionNode Right { get; }
    }

    public sealed class FunctionNode : ExpressionNode
    {
        public FunctionNode(string name, IList<ExpressionNode> arguments) { Name = name; Arguments = arguments; }
        public string Name { get; }
        public IList<ExpressionNode> Arguments { get; }
    }

    /// <summary>Parses ExpressionText when it is set; Expression holds the tree, or HasErrors is set.</summary>
    public class ExpressionParserModel
    {
        private string _text;

        public string ExpressionText
        {
            get { return _text; }
            set
            {
                _text = value;
                Expression = null;
                Error = null;
                try
                {
                    Expression = new Parser(value ?? string.Empty).ParseAll();
                }
                catch (FormatException exception)
                {
                    Error = exception.Message;
                }
            }
        }

        public ExpressionNode Expression { get; private set; }
        public string Error { get; private set; }
        public bool HasErrors => Error != null;

        private sealed class Parser
        {
            private static readonly string[] Operators = { "&&", "||", "==", "!=", "<>", "<=", ">=", "<", ">", "=", "+", "-", "*", "/", "%", "!", "(", ")", "," };
            private readonly List<string> _tokens = new List<string>();
            private int _next;

            public Parser(string text)
            {
                for (var i = 0; i < text.Length;)
                {
                    var c = text[i];
                    if (char.IsWhiteSpace(c)) { i++; continue; }
                    if (c == '[')
                    {
                        var end = text.IndexOf(']', i);
                        if (end < 0) throw new FormatException("Unclosed field name.");
                        _tokens.Add(text.Substring(i, end - i + 1));
                        i = end + 1;
                    }
                    else if (c == '"')
                    {
                        var end = text.IndexOf('"', i + 1);
                        if (end < 0) throw new FormatException("Unclosed string.");
                        _tokens.Add(text.Substring(i, end - i + 1));
                        i = end + 1;
                    }
                    else if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
                    {
                        var start = i;
                        while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.')) i++;
                        _tokens.Add(text.Substring(start, i - start));
                    }
                    else if (char.IsLetter(c) || c == '_')
                    {
                        var start = i;
                        while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
                        _tokens.Add(text.Substring(start, i - start));
                    }
                    else
                    {
                        var op = Operators.FirstOrDefault(o => string.CompareOrdinal(text, i, o, 0, o.Length) == 0);
                        if (op == null) throw new FormatException("Unexpected character '" + c + "'.");
                        _tokens.Add(op);
                        i += op.Length;
                    }
                }
            }

            public ExpressionNode ParseAll()
            {
                var node = ParseBinary(0);
                if (_next != _tokens.Count) throw new FormatException("Unexpected '" + _tokens[_next] + "'.");
                return node;
            }

            private static readonly string[][] Levels =
            {
                new[] { "||", "OR" },
                new[] { "&&", "AND" },
                new[] { "==", "=", "!=", "<>" },
                new[] { "<", "<=", ">", ">=" },
                new[] { "+", "-" },
                new[] { "*", "/", "%" }
            };

            private ExpressionNode ParseBinary(int level)
            {
                if (level == Levels.Length) return ParseUnary();
                var left = ParseBinary(level + 1);
                while (_next < _tokens.Count && Levels[level].Contains(_tokens[_next], StringComparer.OrdinalIgnoreCase))
                {
                    var op = Normalise(_tokens[_next++]);
                    left = new BinaryNode(op, left, ParseBinary(level + 1));
                }
                return left;
            }

            private static string Normalise(string op)
            {
                switch (op.ToUpperInvariant())
                {
                    case "OR": return "||";
                    case "AND": return "&&";
                    case "=": return "==";
                    case "<>": return "!=";
                    case "NOT": return "!";
                    default: return op;
                }
            }

            private ExpressionNode ParseUnary()
            {
                var token = Peek();
                if (token == "-" || token == "!" || string.Equals(token, "NOT", StringComparison.OrdinalIgnoreCase))
                {
                    _next++;
                    return new UnaryNode(Normalise(token), ParseUnary());
                }
                return ParsePrimary();
            }

            private ExpressionNode ParsePrimary()
            {
                var token = Peek() ?? throw new FormatException("The expression ends too soon.");
                _next++;
                if (token == "(")
                {
                    var inner = ParseBinary(0);
                    Expect(")");
                    return inner;
                }
                if (token.StartsWith("[")) return new FieldNode(token.Substring(1, token.Length - 2));
                if (token.StartsWith("\"")) return new ConstantNode(token.Substring(1, token.Length - 2));
                if (char.IsDigit(token[0]) || token[0] == '.')
                {
                    if (!decimal.TryParse(token, NumberStyles.Number, CultureInfo.InvariantCulture, out var number)) throw new FormatException("Bad number '" + token + "'.");
                    return new ConstantNode(number);
                }
                if (char.IsLetter(token[0]) || token[0] == '_')
                {
                    if (string.Equals(token, "true", StringComparison.OrdinalIgnoreCase)) return new ConstantNode(true);
                    if (string.Equals(token, "false", StringComparison.OrdinalIgnoreCase)) return new ConstantNode(false);
                    if (string.Equals(token, "null", StringComparison.OrdinalIgnoreCase)) return new ConstantNode(null);
                    Expect("(");
                    var arguments = new List<ExpressionNode>();
                    if (Peek() != ")")
                    {
                        do arguments.Add(ParseBinary(0)); while (Accept(","));
                    }
                    Expect(")");
                    return new FunctionNode(token, arguments);
                }
                throw new FormatException("Unexpected '" + token + "'.");
            }

            private string Peek() => _next < _tokens.Count ? _tokens[_next] : null;

            private bool Accept(string token)
            {
                if (Peek() != token) return false;
                _next++;
                return true;
            }

            private void Expect(string token)
            {
                if (!Accept(token)) throw new FormatException("'" + token + "' expected.");
            }
        }
    }

    /// <summary>A value the expression can use: its fields come from the value's properties.</summary>
    public class VariableDefinition
    {
        public VariableDefinition(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }

    /// <summary>A parameter of the translated lambda, of the given type.</summary>
    public class ParameterDefinition : VariableDefinition
    {
        public ParameterDefinition(string name, Type type) : base(name, null)
        {
            Type = type;
        }

        public Type Type { get; }
    }

    /// <summary>Translates a parsed expression into a lambda over the given parameters.</summary>
    public class ExpressionTranslatorModel
    {
        private readonly Engine.ExpressionEngine _engine;

        public ExpressionTranslatorModel(Engine.ExpressionEngine engine)
        {
            _engine = engine;
        }

        public LambdaExpression TranslatedExpression { get; private set; }
        public string Error { get; private set; }

        public void TranslateExpression(ExpressionNode node, params VariableDefinition[] definitions)
        {
            try
            {
                TranslatedExpression = _engine.Translate(node, definitions);
                Error = null;
            }
            catch (Exception exception) when (exception is InvalidOperationException || exception is ArgumentException || exception is FormatException)
            {
                TranslatedExpression = null;
                Error = exception.Message;
            }
        }
    }
}

namespace Telerik.Expressions.Engine
{
    /// <summary>Builds the LINQ expression: numbers are decimals; fields are read from the item.</summary>
    public class ExpressionEngine
    {
        public LambdaExpression Translate(ExpressionNode node, IEnumerable<VariableDefinition> definitions)
        {
            var list = definitions.ToList();
            var parameters = list.OfType<ParameterDefinition>().Select(p => Expression.Parameter(p.Type, string.IsNullOrEmpty(p.Name) ? "item" : p.Name)).ToList();
            var variable = list.FirstOrDefault(d => !(d is ParameterDefinition) && d.Value != null);
            Expression item = parameters.FirstOrDefault();
            if (item == null && variable != null) item = Expression.Constant(variable.Value);
            var properties = variable != null ? TypeDescriptor.GetProperties(variable.Value) : item != null ? TypeDescriptor.GetProperties(item.Type) : null;
            var body = Build(node, item, properties);
            return Expression.Lambda(Expression.Convert(body, typeof(object)), parameters);
        }

        /// <summary>Reads a field of an item through its type descriptor.</summary>
        public static object GetField(object item, string name)
        {
            var property = TypeDescriptor.GetProperties(item)[name] ?? throw new InvalidOperationException("Unknown field [" + name + "].");
            return property.GetValue(item);
        }

        private static Expression Build(ExpressionNode node, Expression item, PropertyDescriptorCollection properties)
        {
            switch (node)
            {
                case ConstantNode constant:
                    return Expression.Constant(constant.Value, constant.Value?.GetType() ?? typeof(object));
                case FieldNode field:
                    if (item == null) throw new InvalidOperationException("No item to read [" + field.Name + "] from.");
                    var type = properties?[field.Name]?.PropertyType ?? throw new InvalidOperationException("Unknown field [" + field.Name + "].");
                    var read = Expression.Call(typeof(ExpressionEngine).GetMethod(nameof(GetField)),
                        Expression.Convert(item, typeof(object)), Expression.Constant(field.Name));
                    return Expression.Convert(read, type);
                case UnaryNode unary:
                    var operand = Build(unary.Operand, item, properties);
                    return unary.Operator == "-" ? (Expression)Expression.Negate(Numeric(operand)) : Expression.Not(Boolean(operand));
                case BinaryNode binary:
                    return Binary(binary.Operator, Build(binary.Left, item, properties), Build(binary.Right, item, properties));
                case FunctionNode function:
                    return Function(function.Name, function.Arguments.Select(a => Build(a, item, properties)).ToList());
                default:
                    throw new InvalidOperationException("Unknown expression node.");
            }
        }

        private static Expression Binary(string op, Expression left, Expression right)
        {
            switch (op)
            {
                case "&&": return Expression.AndAlso(Boolean(left), Boolean(right));
                case "||": return Expression.OrElse(Boolean(left), Boolean(right));
                case "+" when left.Type == typeof(string) || right.Type == typeof(string):
                    return Expression.Call(typeof(string).GetMethod(nameof(string.Concat), new[] { typeof(object), typeof(object) }),
                        Expression.Convert(left, typeof(object)), Expression.Convert(right, typeof(object)));
                case "+": return Expression.Add(Numeric(left), Numeric(right));
                case "-": return Expression.Subtract(Numeric(left), Numeric(right));
                case "*": return Expression.Multiply(Numeric(left), Numeric(right));
                case "/": return Expression.Divide(Numeric(left), Numeric(right));
                case "%": return Expression.Modulo(Numeric(left), Numeric(right));
            }
            Unify(ref left, ref right);
            switch (op)
            {
                case "==": return Expression.Equal(left, right);
                case "!=": return Expression.NotEqual(left, right);
                case "<": return Compare(left, right, Expression.LessThan);
                case "<=": return Compare(left, right, Expression.LessThanOrEqual);
                case ">": return Compare(left, right, Expression.GreaterThan);
                default: return Compare(left, right, Expression.GreaterThanOrEqual);
            }
        }

        private static Expression Compare(Expression left, Expression right, Func<Expression, Expression, BinaryExpression> compare)
        {
            if (left.Type != typeof(string)) return compare(left, right);
            var order = Expression.Call(typeof(string).GetMethod(nameof(string.CompareOrdinal), new[] { typeof(string), typeof(string) }), left, right);
            return compare(order, Expression.Constant(0));
        }

        // Both sides of a comparison take one type: decimals for numbers, else the non-object side's type.
        private static void Unify(ref Expression left, ref Expression right)
        {
            if (left.Type == right.Type) return;
            if (IsNumeric(left.Type) && IsNumeric(right.Type))
            {
                left = Numeric(left);
                right = Numeric(right);
            }
            else if (left.Type == typeof(object))
            {
                left = Expression.Convert(left, right.Type);
            }
            else
            {
                right = Expression.Convert(right, left.Type);
            }
        }

        /// <summary>
        /// Only these functions are known here; any other name throws, and TranslateExpression
        /// turns that into Error. Telerik's expression editor offers many more functions, among
        /// them string and date functions.
        /// </summary>
        private static Expression Function(string name, IList<Expression> arguments)
        {
            switch (name.ToUpperInvariant())
            {
                case "ABS": return Call(typeof(Math), nameof(Math.Abs), Numeric(arguments[0]));
                case "ROUND":
                    return arguments.Count == 1
                        ? Call(typeof(Math), nameof(Math.Round), Numeric(arguments[0]))
                        : Call(typeof(Math), nameof(Math.Round), Numeric(arguments[0]), Expression.Convert(arguments[1], typeof(int)));
                case "CEILING": return Call(typeof(Math), nameof(Math.Ceiling), Numeric(arguments[0]));
                case "FLOOR": return Call(typeof(Math), nameof(Math.Floor), Numeric(arguments[0]));
                case "TRUNCATE": return Call(typeof(Math), nameof(Math.Truncate), Numeric(arguments[0]));
                case "MIN": return Call(typeof(Math), nameof(Math.Min), Numeric(arguments[0]), Numeric(arguments[1]));
                case "MAX": return Call(typeof(Math), nameof(Math.Max), Numeric(arguments[0]), Numeric(arguments[1]));
                case "IF":
                case "IIF":
                    var whenTrue = arguments[1];
                    var whenFalse = arguments[2];
                    Unify(ref whenTrue, ref whenFalse);
                    return Expression.Condition(Boolean(arguments[0]), whenTrue, whenFalse);
                case "LEN": return Expression.Property(arguments[0], nameof(string.Length));
                default: throw new InvalidOperationException("Unknown function " + name + ".");
            }
        }

        private static Expression Call(Type type, string method, params Expression[] arguments) =>
            Expression.Call(type.GetMethod(method, arguments.Select(a => a.Type).ToArray()), arguments);

        private static bool IsNumeric(Type type) =>
            type == typeof(decimal) || type == typeof(double) || type == typeof(float) || type == typeof(int) || type == typeof(long) || type == typeof(short);

        private static Expression Numeric(Expression expression) =>
            expression.Type == typeof(decimal) ? expression : Expression.Convert(expression, typeof(decimal));

        private static Expression Boolean(Expression expression) =>
            expression.Type == typeof(bool) ? expression : Expression.Convert(expression, typeof(bool));
    }
}

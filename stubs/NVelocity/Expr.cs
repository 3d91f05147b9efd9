// Stand-in for NVelocity, the template engine (no registry serves it): the template language's expressions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using NVelocity.Context;

namespace NVelocity.Runtime
{
    internal abstract class Expr
    {
        public abstract object Eval(IContext context);

        public static bool Truth(object value)
        {
            return value is bool ? (bool)value : value != null;
        }

        public static string Text(object value)
        {
            return value is bool ? ((bool)value ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    internal class Literal : Expr
    {
        public object Value;

        public override object Eval(IContext context)
        {
            return Value;
        }
    }

    /// <summary>A double-quoted string: references in it are rendered.</summary>
    internal class Interpolated : Expr
    {
        public List<Node> Nodes;

        public override object Eval(IContext context)
        {
            StringWriter writer = new StringWriter();
            Node.RenderAll(Nodes, context, writer);
            return writer.ToString();
        }
    }

    internal class Variable : Expr
    {
        public string Name;

        public override object Eval(IContext context)
        {
            return context.Get(Name);
        }
    }

    /// <summary>$a.Name or $a.Method(args): properties and methods by name, in any case.</summary>
    internal class Member : Expr
    {
        public Expr Target;
        public string Name;
        public List<Expr> Args;

        public override object Eval(IContext context)
        {
            object target = Target.Eval(context);
            if (target == null)
            {
                return null;
            }
            Type type = target.GetType();
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
            if (Args == null)
            {
                PropertyInfo property = type.GetProperty(Name, flags, null, null, Type.EmptyTypes, null);
                if (property != null)
                {
                    return property.GetValue(target, null);
                }
                FieldInfo field = type.GetField(Name, flags);
                if (field != null)
                {
                    return field.GetValue(target);
                }
                return Call(target, type, "get" + Name, new object[0]) ?? Call(target, type, Name, new object[0]);
            }
            return Call(target, type, Name, Args.Select(a => a.Eval(context)).ToArray());
        }

        private static object Call(object target, Type type, string name, object[] args)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (!string.Equals(method.Name, name, StringComparison.OrdinalIgnoreCase) || parameters.Length != args.Length)
                {
                    continue;
                }
                try
                {
                    object[] converted = new object[args.Length];
                    for (int i = 0; i < args.Length; i++)
                    {
                        Type wanted = parameters[i].ParameterType;
                        converted[i] = args[i] == null || wanted.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], wanted, CultureInfo.InvariantCulture);
                    }
                    return method.Invoke(target, converted);
                }
                catch (InvalidCastException)
                {
                }
                catch (FormatException)
                {
                }
            }
            return null;
        }
    }

    internal class Unary : Expr
    {
        public Expr Operand;

        public override object Eval(IContext context)
        {
            return !Truth(Operand.Eval(context));
        }
    }

    internal class Binary : Expr
    {
        public string Op;
        public Expr Left, Right;

        public override object Eval(IContext context)
        {
            object left = Left.Eval(context);
            if (Op == "&&") return Truth(left) && Truth(Right.Eval(context));
            if (Op == "||") return Truth(left) || Truth(Right.Eval(context));
            object right = Right.Eval(context);
            if (Op == "+" || Op == "-")
            {
                if (IsNumber(left) && IsNumber(right))
                {
                    decimal sum = Op == "+" ? Convert.ToDecimal(left) + Convert.ToDecimal(right) : Convert.ToDecimal(left) - Convert.ToDecimal(right);
                    return sum == Math.Floor(sum) ? (object)(int)sum : sum;
                }
                return Text(left) + Text(right);
            }
            int order;
            if (IsNumber(left) && IsNumber(right))
            {
                order = Convert.ToDecimal(left).CompareTo(Convert.ToDecimal(right));
            }
            else if (left == null || right == null)
            {
                order = left == right ? 0 : 1;
                if (Op != "==" && Op != "!=") return false;
            }
            else if (left.GetType().IsEnum || right.GetType().IsEnum)
            {
                order = string.Compare(left.ToString(), right.ToString(), StringComparison.Ordinal);
            }
            else
            {
                order = left.Equals(right) ? 0 : string.Compare(Text(left), Text(right), StringComparison.Ordinal);
            }
            switch (Op)
            {
                case "==": return order == 0;
                case "!=": return order != 0;
                case "<": return order < 0;
                case ">": return order > 0;
                case "<=": return order <= 0;
                default: return order >= 0;
            }
        }

        private static bool IsNumber(object value)
        {
            return value is int || value is long || value is short || value is byte || value is decimal || value is double || value is float;
        }
    }

    /// <summary>Expressions inside directives and references in text.</summary>
    internal class ExprParser
    {
        private readonly string s;
        public int Position;

        public ExprParser(string source, int position)
        {
            s = source;
            Position = position;
        }

        public char Peek()
        {
            return Position < s.Length ? s[Position] : '\0';
        }

        public void SkipSpaces()
        {
            while (Position < s.Length && char.IsWhiteSpace(s[Position])) Position++;
        }

        public void Expect(char c)
        {
            SkipSpaces();
            if (Peek() != c) throw new FormatException("'" + c + "' expected at " + Position);
            Position++;
        }

        public string Identifier()
        {
            int start = Position;
            if (Position < s.Length && (char.IsLetter(s[Position]) || s[Position] == '_'))
            {
                while (Position < s.Length && (char.IsLetterOrDigit(s[Position]) || s[Position] == '_' || s[Position] == '-')) Position++;
            }
            return s.Substring(start, Position - start);
        }

        /// <summary>name(.member)* after a '$'; null when no name follows.</summary>
        public Expr ReferenceChain(bool inText)
        {
            string name = Identifier();
            if (name.Length == 0) return null;
            Expr expr = new Variable { Name = name };
            while (Peek() == '.' && Position + 1 < s.Length && (char.IsLetter(s[Position + 1]) || s[Position + 1] == '_'))
            {
                Position++;
                Member member = new Member { Target = expr, Name = Identifier() };
                if (Peek() == '(')
                {
                    Position++;
                    member.Args = new List<Expr>();
                    SkipSpaces();
                    if (Peek() != ')')
                    {
                        do { member.Args.Add(Parse()); SkipSpaces(); } while (Peek() == ',' && Position++ >= 0);
                    }
                    Expect(')');
                }
                expr = member;
            }
            return expr;
        }

        public Expr Parse()
        {
            return Or();
        }

        private Expr Or()
        {
            Expr left = And();
            while (Op("||") || Word("or")) left = new Binary { Op = "||", Left = left, Right = And() };
            return left;
        }

        private Expr And()
        {
            Expr left = Comparison();
            while (Op("&&") || Word("and")) left = new Binary { Op = "&&", Left = left, Right = Comparison() };
            return left;
        }

        private Expr Comparison()
        {
            Expr left = Additive();
            foreach (string[] op in new[] { new[] { "==", "eq" }, new[] { "!=", "ne" }, new[] { "<=", "le" }, new[] { ">=", "ge" }, new[] { "<", "lt" }, new[] { ">", "gt" } })
            {
                if (Op(op[0]) || Word(op[1])) return new Binary { Op = op[0], Left = left, Right = Additive() };
            }
            return left;
        }

        /// <summary>
        /// Only + and - are parsed here. Velocity also has *, / and %. In this stub those
        /// characters end the expression, so a directive holding one fails with a FormatException
        /// when its closing parenthesis is expected.
        /// </summary>
        private Expr Additive()
        {
            Expr left = Primary();
            while (true)
            {
                if (Op("+")) left = new Binary { Op = "+", Left = left, Right = Primary() };
                else if (Op("-")) left = new Binary { Op = "-", Left = left, Right = Primary() };
                else return left;
            }
        }

        /// <summary>
        /// There are no list literals such as [1, 2] and no ranges such as [1..5] here, though
        /// Velocity accepts both. A '[' falls through every case to the FormatException at the end.
        /// </summary>
        private Expr Primary()
        {
            SkipSpaces();
            char c = Peek();
            if (Op("!") || Word("not")) return new Unary { Operand = Primary() };
            if (c == '(')
            {
                Position++;
                Expr inner = Parse();
                Expect(')');
                return inner;
            }
            if (c == '$')
            {
                Position++;
                if (Peek() == '!') Position++;
                bool formal = Peek() == '{';
                if (formal) Position++;
                Expr reference = ReferenceChain(false);
                if (formal) Expect('}');
                return reference;
            }
            if (c == '"' || c == '\'')
            {
                int end = s.IndexOf(c, Position + 1);
                string text = s.Substring(Position + 1, end - Position - 1);
                Position = end + 1;
                if (c == '\'') return new Literal { Value = text };
                return new Interpolated { Nodes = new Parser(text).Parse() };
            }
            if (char.IsDigit(c) || c == '-')
            {
                int start = Position++;
                while (char.IsDigit(Peek()) || Peek() == '.') Position++;
                string number = s.Substring(start, Position - start);
                return new Literal { Value = number.Contains(".") ? (object)decimal.Parse(number, CultureInfo.InvariantCulture) : int.Parse(number, CultureInfo.InvariantCulture) };
            }
            if (Word("true")) return new Literal { Value = true };
            if (Word("false")) return new Literal { Value = false };
            if (Word("null")) return new Literal { Value = null };
            throw new FormatException("Unexpected '" + c + "' at " + Position);
        }

        private bool Op(string op)
        {
            SkipSpaces();
            if (string.CompareOrdinal(s, Position, op, 0, op.Length) != 0) return false;
            if ((op == "<" || op == ">" || op == "!") && Position + 1 < s.Length && s[Position + 1] == '=') return false;
            Position += op.Length;
            return true;
        }

        private bool Word(string word)
        {
            SkipSpaces();
            if (string.CompareOrdinal(s, Position, word, 0, word.Length) != 0) return false;
            int after = Position + word.Length;
            if (after < s.Length && char.IsLetterOrDigit(s[after])) return false;
            Position = after;
            return true;
        }
    }
}

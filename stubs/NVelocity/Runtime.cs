// Stand-in for NVelocity, the template engine (no registry serves it): parsing and merging templates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using NVelocity.Context;

namespace NVelocity.Runtime
{
    internal abstract class Node
    {
        public abstract void Render(IContext context, TextWriter writer);

        public static void RenderAll(List<Node> nodes, IContext context, TextWriter writer)
        {
            foreach (Node node in nodes)
            {
                node.Render(context, writer);
            }
        }
    }

    internal class TextNode : Node
    {
        public StringBuilder Text = new StringBuilder();

        public override void Render(IContext context, TextWriter writer)
        {
            writer.Write(Text.ToString());
        }
    }

    internal class ReferenceNode : Node
    {
        public Expr Reference;
        public bool Silent;
        public string Source;

        public override void Render(IContext context, TextWriter writer)
        {
            object value = Reference.Eval(context);
            writer.Write(value == null ? (Silent ? string.Empty : Source) : Expr.Text(value));
        }
    }

    internal class SetNode : Node
    {
        public string Name;
        public Expr Value;

        public override void Render(IContext context, TextWriter writer)
        {
            // A null result is stored here, so the name then reads as null. Velocity's #set
            // instead leaves the old value in place when the right side evaluates to null.
            context.Put(Name, Value.Eval(context));
        }
    }

    internal class IfNode : Node
    {
        public List<KeyValuePair<Expr, List<Node>>> Branches = new List<KeyValuePair<Expr, List<Node>>>();
        public List<Node> Else;

        public override void Render(IContext context, TextWriter writer)
        {
            foreach (KeyValuePair<Expr, List<Node>> branch in Branches)
            {
                if (Expr.Truth(branch.Key.Eval(context)))
                {
                    RenderAll(branch.Value, context, writer);
                    return;
                }
            }
            if (Else != null)
            {
                RenderAll(Else, context, writer);
            }
        }
    }

    internal class ForeachNode : Node
    {
        public string Variable;
        public Expr List;
        public List<Node> Body = new List<Node>();

        public override void Render(IContext context, TextWriter writer)
        {
            object items = List.Eval(context);
            if (items is IDictionary)
            {
                items = ((IDictionary)items).Values;
            }
            if (!(items is IEnumerable) || items is string)
            {
                return;
            }
            object outerCount = context.Get("velocityCount");
            object outerItem = context.Get(Variable);
            int count = 0;
            foreach (object item in (IEnumerable)items)
            {
                context.Put("velocityCount", ++count);
                context.Put(Variable, item);
                RenderAll(Body, context, writer);
            }
            context.Put("velocityCount", outerCount);
            context.Put(Variable, outerItem);
        }
    }

    /// <summary>Turns template text into nodes.</summary>
    internal class Parser
    {
        private readonly string s;
        private int pos;

        public Parser(string source)
        {
            s = source.Replace("\r\n", "\n");
        }

        public List<Node> Parse()
        {
            string end;
            List<Node> nodes = ParseBlock(out end);
            if (end != null)
            {
                throw new FormatException("#" + end + " without a matching directive");
            }
            return nodes;
        }

        /// <summary>Parses up to #elseif, #else or #end (returned in end) or the end of the text.</summary>
        private List<Node> ParseBlock(out string end)
        {
            List<Node> nodes = new List<Node>();
            TextNode text = null;
            end = null;
            while (pos < s.Length)
            {
                char c = s[pos];
                if (c == '#' && TryDirective(nodes, ref text, out end))
                {
                    if (end != null)
                    {
                        return nodes;
                    }
                    continue;
                }
                if (c == '$' && TryReference(nodes))
                {
                    text = null;
                    continue;
                }
                // A backslash before $ or # is always dropped here. In Velocity, a backslash
                // before a reference that is not defined stays in the output along with the
                // reference.
                if (c == '\\' && pos + 1 < s.Length && (s[pos + 1] == '$' || s[pos + 1] == '#'))
                {
                    pos++;
                    c = s[pos];
                }
                if (text == null)
                {
                    text = new TextNode();
                    nodes.Add(text);
                }
                text.Text.Append(c);
                pos++;
            }
            return nodes;
        }

        private bool TryDirective(List<Node> nodes, ref TextNode text, out string end)
        {
            end = null;
            int start = pos;
            if (At("##"))
            {
                while (pos < s.Length && s[pos] != '\n') pos++;
                TrimLine(start, text);
                text = null;
                return true;
            }
            if (At("#*"))
            {
                int close = s.IndexOf("*#", pos + 2, StringComparison.Ordinal);
                pos = close < 0 ? s.Length : close + 2;
                TrimLine(start, text);
                text = null;
                return true;
            }
            pos++;
            bool braced = pos < s.Length && s[pos] == '{';
            if (braced) pos++;
            int nameStart = pos;
            while (pos < s.Length && char.IsLetter(s[pos])) pos++;
            string name = s.Substring(nameStart, pos - nameStart);
            if (braced)
            {
                if (pos < s.Length && s[pos] == '}') pos++; else name = string.Empty;
            }
            switch (name)
            {
                case "end":
                case "else":
                    end = name;
                    TrimLine(start, text);
                    return true;
                case "elseif":
                case "if":
                case "set":
                case "foreach":
                    break;
                // Any other directive name stays as literal text in this stub, including #macro,
                // #parse, #include and #stop. Velocity carries out these directives.
                default:
                    pos = start;
                    return false;
            }
            SkipSpaces();
            Expect('(');
            ExprParser args = new ExprParser(s, pos);
            args.SkipSpaces();
            Node node = null;
            Expr condition = null;
            if (name == "set")
            {
                args.Expect('$');
                string variable = args.Identifier();
                args.Expect('=');
                node = new SetNode { Name = variable, Value = args.Parse() };
            }
            else if (name == "foreach")
            {
                args.Expect('$');
                string variable = args.Identifier();
                args.SkipSpaces();
                if (args.Identifier() != "in") throw new FormatException("#foreach needs 'in' at " + pos);
                node = new ForeachNode { Variable = variable, List = args.Parse() };
            }
            else
            {
                condition = args.Parse();
            }
            args.Expect(')');
            pos = args.Position;
            TrimLine(start, text);
            text = null;
            if (name == "elseif")
            {
                // The enclosing #if reads the condition of the branch that starts here.
                pendingCondition = condition;
                end = name;
                return true;
            }
            if (name == "foreach")
            {
                string loopEnd;
                ((ForeachNode)node).Body = ParseBlock(out loopEnd);
                if (loopEnd != "end") throw new FormatException("#foreach without #end");
            }
            else if (name == "if")
            {
                IfNode ifNode = new IfNode();
                while (true)
                {
                    string branchEnd;
                    List<Node> body = ParseBlock(out branchEnd);
                    if (condition != null)
                    {
                        ifNode.Branches.Add(new KeyValuePair<Expr, List<Node>>(condition, body));
                    }
                    else
                    {
                        ifNode.Else = body;
                    }
                    if (branchEnd == "end") break;
                    if (branchEnd == "elseif") condition = pendingCondition;
                    else if (branchEnd == "else") condition = null;
                    else throw new FormatException("#if without #end");
                }
                node = ifNode;
            }
            nodes.Add(node);
            return true;
        }

        private Expr pendingCondition;

        /// <summary>
        /// A directive alone on its line takes the line with it: the indent before it and the
        /// line end after it.
        /// </summary>
        private void TrimLine(int start, TextNode text)
        {
            int lineStart = start;
            while (lineStart > 0 && (s[lineStart - 1] == ' ' || s[lineStart - 1] == '\t')) lineStart--;
            if (lineStart > 0 && s[lineStart - 1] != '\n') return;
            int after = pos;
            while (after < s.Length && (s[after] == ' ' || s[after] == '\t')) after++;
            if (after < s.Length && s[after] != '\n') return;
            if (text != null)
            {
                text.Text.Length -= Math.Min(text.Text.Length, start - lineStart);
            }
            pos = after < s.Length ? after + 1 : after;
        }

        private bool TryReference(List<Node> nodes)
        {
            int start = pos;
            ExprParser parser = new ExprParser(s, pos + 1);
            bool silent = parser.Peek() == '!';
            if (silent) parser.Position++;
            bool formal = parser.Peek() == '{';
            if (formal) parser.Position++;
            Expr reference = parser.ReferenceChain(true);
            if (reference == null || (formal && parser.Peek() != '}'))
            {
                return false;
            }
            if (formal) parser.Position++;
            pos = parser.Position;
            nodes.Add(new ReferenceNode { Reference = reference, Silent = silent, Source = s.Substring(start, pos - start) });
            return true;
        }

        private bool At(string text)
        {
            return string.CompareOrdinal(s, pos, text, 0, text.Length) == 0;
        }

        private void SkipSpaces()
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
        }

        private void Expect(char c)
        {
            if (pos >= s.Length || s[pos] != c) throw new FormatException("'" + c + "' expected at " + pos);
            pos++;
        }
    }
}

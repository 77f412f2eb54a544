/*
 * Console test driver that reads expressions from parsertests.txt, two directories above the
 * working directory. For each entry it prints the parse tree, the non-hidden tokens and the
 * visitor's XML result. Each entry gets a fresh lexer, token stream, parser and visitor. Only the
 * counter l carries over between iterations, and it becomes the lexer's line number.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace ANTLRTests
{
    using ServiceStudio.ExpressionParser;
    public class Program
    {
        public static void Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            using (StreamReader file = new StreamReader("../../parsertests.txt"))
            {
                int l = 1;
                while (file.Peek() >= 0)
                {
                    string line = file.ReadLine();
                    if (line == "#abort")
                    {
                        Console.WriteLine("Bailout");
                        return;
                    }
                    // A trailing backslash joins the next physical line with a newline, and the
                    // backslash stays in the text; l still advances only once per joined entry.
                    while (line.EndsWith(@"\"))
                    {
                        line += "\n" + file.ReadLine();
                    }
                    AntlrInputStream inputStream = new AntlrInputStream(line + "\n");
                    Console.WriteLine("Parsing " + line);
                    SSExpressionsLexer lexer = new SSExpressionsLexer(inputStream);
                    var tokenFactory = new SSTokenFactory();
                    lexer.TokenFactory = tokenFactory;
                    CommonTokenStream comTokStr = new CommonTokenStream(lexer);
                    // Set before parser.start() pulls tokens, so reported lines count test entries
                    // rather than file lines.
                    lexer.Line = l;
                    lexer._tokenStartCharPositionInLine = 0;
                    SSExpressionsParser parser = new SSExpressionsParser(comTokStr);
                    SSExpressionsParser.StartContext parseTree = parser.start();
                    Console.WriteLine(parseTree.ToStringTree(parser));
                    var tokens = comTokStr.GetTokens().Where((t) => t.Channel != Lexer.Hidden);
                    foreach (var token in tokens)
                    {
                        Console.WriteLine(token);
                    }
                    var visitor = new SSExpressionsVisitor();
                    Console.WriteLine(visitor.VisitStart(parseTree));
                    Console.Write("\n\n\n");
                    l ++;
                }
            }
        }

    }
}

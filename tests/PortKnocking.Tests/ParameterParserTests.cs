/*
 * Checks the command-line parser against one mixed argument list and shows that Parse consumes
 * queued arguments. Also checks that ValueAsBoolean reads a flag given without a value as true.
 */
using System.Collections.Generic;
using PortKnocking;
using Xunit;

namespace PortKnocking.Tests
{
    public class ParameterParserTests
    {
        [Fact]
        public void ParseFollowsTheCommandLineRules()
        {
            var seen = new List<string>();
            ParameterParser parser = new ParameterParser()
                .Add("", v => seen.Add("pos " + v))
                .Add("checkhost", v => seen.Add("checkhost " + v))
                .Add("checkport", v => seen.Add("checkport " + v))
                .Add("?|help", v => seen.Add("help " + v))
                .Add("delay", v => seen.Add("delay " + v), 3);
            // Passing true skips the program name. Options match case-insensitively by prefix,
            // with -, -- or / and = or :. "?|help" gives two names for one handler, and "delay"
            // needs at least 3 letters. So -de matches nothing, while -check fits both check
            // options and runs neither.
            parser.AddArguments(new[] { "prog.exe", "host", "--CHECKH=a:b", "/checkport:80", "-?", "-He", "-de", "-del=5", "-check" }, true);

            Assert.False(parser.Parse());
            Assert.Equal(new[] { "pos host", "checkhost a:b", "checkport 80", "help ", "help ", "delay 5" }, seen);
            // Parsing goes on after an unknown option, as delay 5 shows, and UnknownParameter
            // keeps the first one, -de.
            Assert.Equal("-de", parser.UnknownParameter);

            // the queue is emptied: a second Parse runs nothing twice and keeps the unknown parameter
            parser.AddArguments(new[] { "-help" });
            Assert.False(parser.Parse());
            // The added -help runs once, making 7 entries. Parse again runs nothing further.
            Assert.Equal(7, seen.Count);
            Assert.False(parser.Parse());
            Assert.Equal(7, seen.Count);
        }

        [Fact]
        public void ValueAsBooleanTakesAFlagGivenAlone()
        {
            Assert.True(ParameterParser.ValueAsBoolean(""));
            Assert.True(ParameterParser.ValueAsBoolean("Yes"));
            Assert.False(ParameterParser.ValueAsBoolean("0"));
        }
    }
}

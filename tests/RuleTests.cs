/*
 * Tests the diff library directly, without the add-in. It covers the spans DiffEngine reports for
 * two line files, tab expansion in SourceCodeFileDiffList, and the HTML that CSharpFormat builds
 * from numbered diff lines.
 */
using System;
using System.Collections;
using Xunit;
using synotro.Utility.DiffEngine;
using synotro.Utility.DiffEngine.DiffList;
using synotro.Utility.HTMLFormatter;

namespace synotro.SourceDiff.Tests
{
	public class RuleTests
	{
		[Theory]
		[InlineData("a b c", "a b c", "NoChange 0 0 3")]
		[InlineData("a c", "a b c", "NoChange 0 0 1, AddDestination 1 1 1, NoChange 1 2 1")]
		[InlineData("a b c", "a c", "NoChange 0 0 1, DeleteSource 1 1 1, NoChange 2 1 1")]
		[InlineData("a x y c", "a z c", "NoChange 0 0 1, Replace 1 1 1, DeleteSource 2 2 1, NoChange 3 2 1")]
		[InlineData("x a", "y z a", "Replace 0 0 1, AddDestination 1 1 1, NoChange 1 2 1")]
		public void Spans_cover_both_files_in_order(string source, string destination, string expected)
		{
			DiffEngine engine = new DiffEngine();
			// Each space-separated token becomes one line. For a x y c against a z c, a matches at
			// 0,0, x is replaced by z at 1,1, y is deleted at source 2, and c matches at 3,2.
			engine.ProcessDiff(new TextFileDiffList(Modal.Write("source.txt", source.Split(' '))), new TextFileDiffList(Modal.Write("destination.txt", destination.Split(' '))), DiffEngineLevel.SpeedOptimal);
			ArrayList spans = new ArrayList();
			foreach (DiffResultSpan span in engine.DiffReport())
			{
				spans.Add(string.Format("{0} {1} {2} {3}", span.Status, span.SourceIndex, span.DestIndex, span.Length));
			}
			Assert.Equal(expected, string.Join(", ", (string[])spans.ToArray(typeof(string))));
		}

		[Fact]
		public void Tabs_expand_to_the_tab_width_only_when_one_is_given()
		{
			string path = Modal.Write("tabs.cs", "\tx", "ab\tc");
			SourceCodeFileDiffList expanded = new SourceCodeFileDiffList(path, 4);
			// At width 4, ab followed by a tab reaches column 4 with two spaces, not four; width 0
			// leaves the tab as it is.
			Assert.Equal("    x", ((TextLine)expanded.GetByIndex(0)).Line);
			Assert.Equal("ab  c", ((TextLine)expanded.GetByIndex(1)).Line);
			Assert.Equal("\tx", ((TextLine)new SourceCodeFileDiffList(path, 0).GetByIndex(0)).Line);
		}

		[Fact]
		public void Formatter_marks_alternates_and_escapes_lines()
		{
			CSharpFormat format = new CSharpFormat();
			format.Alternate = true;
			format.Marking = new string[] { "ADD", "DEL" };
			// Each Marking entry's index gives its class, so DEL lines get mark1. With Alternate
			// set, the second plain line gets alt and the first an empty class.
			string html = format.FormatCode("N 00001:if (a < b && c) // x\nN 00002:y\nDEL O 00002:s = \"<\";\n");
			Assert.Contains("<span class=\"\">N 00001:<span class=\"kwrd\">if</span> (a &lt; b &amp;&amp; c) <span class=\"rem\">// x</span></span>\n", html);
			Assert.Contains("<span class=\"mark1\">DEL O 00002:s = <span class=\"str\">\"&lt;\"</span>;</span>\n", html);
			Assert.Contains("<span class=\"alt\">N 00002:y</span>\n", html);
		}
	}
}

/*
 * Runs small scripts through ScriptHost and checks what they write or the error they leave behind,
 * covering branches, switch, loop control, return, end, try/catch and error types. Most tests
 * build a main sub from lines with ScriptHost.Main, or a whole script with ScriptHost.Script, and
 * compare the written output. The error tests instead use ScriptHost.App and ScriptHost.Run to
 * inspect the WELVINIAEnviron after the run, because Run only returns a message string.
 */
using System.IO;
using WELVINIA;
using Xunit;

namespace WELVINIA.Tests
{
	/// <summary>
	/// The rules the classes rest on: branches, loop control, try/catch and the error types.
	/// </summary>
	public class RuleTests
	{
		/// <summary>
		/// n = 3 fails the first two tests and passes the &lt;5 test, giving "other". The $else is
		/// never reached by any of these values.
		/// </summary>
		[Theory]
		[InlineData(1, "one")]
		[InlineData(2, "two")]
		[InlineData(3, "other")]
		public void IfElseifElseRunOnlyTheFirstMatchingBranch(int n, string expected)
		{
			// The chain ends in "$write(.)", so every expected text also ends in ".". That shows
			// the script carries on past whichever branch ran.
			Assert.Equal(expected + ".", ScriptHost.Main("@n = " + n + ";",
				"$if($if.==(@n,1)) { $write(one); }",
				"$elseif($if.==(@n,2)) { $write(two); }",
				"$elseif($if.<(@n,5)) { $write(other); }",
				"$else() { $write(none); }",
				"$write(.);"));
		}

		/// <summary>
		/// 9 matches neither $case(1) nor $case(2), so only the $default body writes.
		/// </summary>
		[Theory]
		[InlineData(2, "two")]
		[InlineData(9, "default")]
		public void SwitchRunsTheMatchingCaseOrTheDefault(int n, string expected)
		{
			Assert.Equal(expected, ScriptHost.Main("$switch(" + n + ")", "{",
				"\t$case(1) { $write(one); }", "\t$case(2) { $write(two); }", "\t$default() { $write(default); }", "}"));
		}

		/// <summary>
		/// With values 1 to 5, continue skips 2 and break stops at 4, so only 1 and 3 are written,
		/// giving "13".
		/// </summary>
		const string Body = "\t$if($if.==([\"{*value}\"],2)) { $continue(); }\r\n\t$if($if.==([\"{*value}\"],4)) { $break(); }\r\n\t$write([\"{*value}\"]);";

		/// <summary>
		/// continue skips an item, break leaves the loop, and the script goes on after it.
		/// </summary>
		[Theory]
		[InlineData("@a = $array();\r\n@a.add(1);\r\n@a.add(2);\r\n@a.add(3);\r\n@a.add(4);\r\n@a.add(5);\r\n@a.foreach()")]
		[InlineData("@l = $list();\r\n@l.add(a,1);\r\n@l.add(b,2);\r\n@l.add(c,3);\r\n@l.add(d,4);\r\n@l.add(e,5);\r\n@l.foreach()")]
		[InlineData("@m = $map();\r\n@m.set(a,2);\r\n@m.set(b,13);\r\n@m.foreach()")]
		[InlineData("@t = $datatable.loadJson(['[{\"value\":\"1\"},{\"value\":\"2\"},{\"value\":\"3\"},{\"value\":\"4\"},{\"value\":\"5\"}]']);\r\n@t.foreach()")]
		[InlineData("@c = $csv(1);\r\n@c.load($file.getMapPath(n.csv));\r\n@c.foreach()")]
		[InlineData("@i = 0;\r\n$while(1)", "\t@i = (@i+1);\r\n\t@value = @i;\r\n" + "\t$if($if.==(@i,2)) { $continue(); }\r\n\t$if($if.==(@i,4)) { $break(); }\r\n\t$write(@i);")]
		public void LoopsSkipOnContinueAndStopOnBreak(string loop, string body = Body)
		{
			// The map holds the values 2 and 13, so it also yields "13": 2 is skipped and 13 is
			// written. The while case counts @i itself and passes its own body. n.csv is written
			// beside every script, but only the csv case loads it. The "." after the loop shows
			// that break leaves only the loop.
			Assert.Equal("13.", ScriptHost.Script("$sub main()\r\n{\r\n" + loop + "\r\n{\r\n" + body + "\r\n}\r\n$write(.);\r\n}\r\n",
				"n.csv", "value\r\n1\r\n2\r\n3\r\n4\r\n5\r\n"));
		}

		[Fact]
		public void ReturnLeavesLoopsAndTheFunctionWithItsValue()
		{
			// find writes 1 and 2, then returns 3 at the third item. That skips both the 4 and
			// "after", and main writes the returned 3 as "[3]".
			Assert.Equal("12[3]", ScriptHost.Script("$sub main()\r\n{\r\n\t@r = $find();\r\n\t$write([\"[{@r}]\"]);\r\n}\r\n" +
				"$function find()\r\n{\r\n\t@a = $array();\r\n\t@a.add(1);\r\n\t@a.add(2);\r\n\t@a.add(3);\r\n\t@a.add(4);\r\n" +
				"\t@a.foreach()\r\n\t{\r\n\t\t$if($if.==([\"{*value}\"],3)) { $return(3); }\r\n\t\t$write([\"{*value}\"]);\r\n\t}\r\n\t$write(after);\r\n}\r\n"));
		}

		[Fact]
		public void EndStopsTheScript()
		{
			// $end stops the whole script, so "b" never appears.
			Assert.Equal("a", ScriptHost.Main("$write(a);", "$end();", "$write(b);"));
		}

		[Fact]
		public void TryHandsItsErrorToCatchAndTheScriptGoesOn()
		{
			// abs of "abc" raises an error, so "no" is skipped and the catch writes its variable
			// inside parentheses. The second try does not fail, so its catch never writes
			// "caught".
			Assert.Equal("x(~value:abc)y.", ScriptHost.Main(
				"$try() { $write(x); @n = $number.abs(abc); $write(no); }",
				"$catch(e) { $write([\"({@e})\"]); }",
				"$try() { $write(y); }",
				"$catch(e) { $write(caught); }",
				"$write(.);"));
		}

		[Fact]
		public void AnErrorInALoadedScriptsSubReachesTheCallersTryAndTheCallerGoesOn()
		{
			// bad runs inside the loaded lib.welvinia. Its error still lands in main's try, the
			// catch takes no variable, and main goes on to call $after.
			Assert.Equal("caught after", ScriptHost.Script("$sub main()\r\n{\r\n\t@l = $call(lib.welvinia);\r\n" +
				"\t$try() { @l.bad(); $write(no); }\r\n\t$catch() { $write(caught); }\r\n\t$after();\r\n}\r\n" +
				"$sub after()\r\n{\r\n\t$write([' after']);\r\n}\r\n",
				"lib.welvinia", "$sub bad()\r\n{\r\n\t@n = $number.abs(abc);\r\n}\r\n"));
		}

		[Fact]
		public void AnErrorOutsideTryStopsTheScript()
		{
			WELVINIAEnviron environ;
			string app = ScriptHost.App("main.welvinia", "$sub main()\r\n{\r\n\t$write(a);\r\n\t@n = $number.abs(abc);\r\n\t$write(b);\r\n}\r\n");
			// The returned message is ignored; the error type and the output are read from environ
			// instead.
			ScriptHost.Run(app, "main.welvinia", null, out environ);
			Assert.Equal(WELVINIAErrorType.Type, environ.Error.Type);
			// Location.Buffer holds only what was written before the failing line.
			Assert.Equal("a", environ.Location.Buffer.ToString());
		}

		/// <summary>
		/// The type of an error is the key of its text in error.data.
		/// </summary>
		[Theory]
		[InlineData("@a = $array();\r\n@a.add(1);\r\n@x = @a.get(5);", WELVINIAErrorType.Range)]
		[InlineData("@m = $map();\r\n@x = @m.toUpper();", WELVINIAErrorType.Define)]
		[InlineData("@s = abc;\r\n@x = @s.count();", WELVINIAErrorType.Define)]
		[InlineData("@s = ab;\r\n@x = $array.count();", WELVINIAErrorType.Exist)]
		[InlineData("@x = $number.abs(abc);", WELVINIAErrorType.Type)]
		[InlineData("@c = $csv(1);\r\n@c.load(nofile.csv);", WELVINIAErrorType.IO)]
		public void ErrorTypesNameTheirTextInErrorData(string lines, WELVINIAErrorType type)
		{
			// Each line set triggers one error type: an index past the end, a method the value
			// lacks, a call on the class itself, a non-number, or a missing file.
			WELVINIAEnviron environ;
			string app = ScriptHost.App("main.welvinia", "$sub main()\r\n{\r\n" + lines + "\r\n}\r\n");
			ScriptHost.Run(app, "main.welvinia", null, out environ);
			Assert.Equal(type, environ.Error.Type);
			// The part of GetErrorMessage before the first colon must be non-empty and must not
			// contain the word "error".
			Assert.DoesNotContain("error", environ.GetErrorMessage().Split(':')[0]);
			Assert.NotEqual("", environ.GetErrorMessage().Split(':')[0]);
		}
	}
}

/*
 * These xUnit tests run JClassView over two assemblies. One is the program's own DLL. The other is
 * this test DLL, whose Sample and SampleOther classes supply a static method, a property, a ref
 * parameter and a class with no method selected. The tests check the extracted rows, the generated
 * export text, the console entry point run by reflection, and single helper rules. Extract builds
 * tables only for an instance that has none, so one JClassView can take a second assembly on top
 * of the first. ClassRow and MethodRow find rows by name, the latter through the Class2Method
 * relation.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace ClassViewExtract.Tests
{
	/// <summary>
	/// A namespaced input with a static method, a property and a method with a ref parameter.
	/// </summary>
	public class Sample
	{
		public static int CountAll() { return 0; }
		public string Name { get; set; }
		public bool Check(ref int nA, string strB) { return true; }
	}

	public class SampleOther
	{
		public void Run() { }
	}

	public class JClassViewTests
	{
		private static readonly string m_strProgramDLL = typeof(JClassView).Assembly.Location;
		private static readonly string m_strTestDLL = typeof(Sample).Assembly.Location;

		private static JClassView Extract(string strFilePath, JClassView jClassView = null)
		{
			jClassView = jClassView ?? new JClassView();
			// Only a fresh instance gets tables, so passing an already filled JClassView adds the
			// second assembly's rows to the same DataSet.
			if( jClassView.m_dsClassView.Tables.Count == 0 )
				jClassView.MakeDataSet();
			jClassView.ExtractDLLMethod(strFilePath);
			return jClassView;
		}

		private static DataRow ClassRow(JClassView jClassView, string strClassName)
		{
			// Single throws when no class, or more than one class, has this name. Class names must
			// therefore be unique across every assembly loaded into the instance.
			return jClassView.m_dsClassView.Tables["ClassInfo"].Rows.Cast<DataRow>().Single(dr => (string)dr["ClassName"] == strClassName);
		}

		private static DataRow MethodRow(DataRow drClass, string strMethodName)
		{
			// SingleOrDefault returns null for a method that wasn't extracted, which is how the
			// tests assert that a method was excluded.
			return drClass.GetChildRows("Class2Method").SingleOrDefault(dr => (string)dr["MethodName"] == strMethodName);
		}

		[Fact]
		public void Extract_ListsOwnPublicInstanceMethodsOfNamespacedClasses()
		{
			JClassView jClassView = Extract(m_strProgramDLL);
			DataRow drClass = ClassRow(jClassView, "JClassView");
			Assert.Equal("ClassViewExtract", drClass["Namespace"]);
			Assert.Contains("ClassViewExtract", jClassView.m_alNameSpace.Cast<string>());
			Assert.NotNull(MethodRow(drClass, "ExportAllSelectedMethod"));
			// ToString, inherited from Object, is expected to be absent, as is every other member
			// not declared by the class itself.
			Assert.Null(MethodRow(drClass, "ToString"));
			DataRow[] drParams = MethodRow(drClass, "RetrieveMethodAndParamInfo").GetChildRows("Method2Param");
			Assert.Equal(new[] { "udt_MethodView", "methodJ" }, drParams.Select(dr => (string)dr["ParameterName"]));
			Assert.Equal(new[] { true, false }, drParams.Select(dr => (bool)dr["IsRef"]));
			Assert.DoesNotContain(jClassView.m_dsClassView.Tables["ClassInfo"].Rows.Cast<DataRow>(), dr => ((string)dr["ClassName"]).EndsWith("Samples"));

			// A new instance is used with both exclusions cleared, so that static methods and
			// property accessors are extracted too.
			jClassView = new JClassView();
			jClassView.m_bExcludeStaticMethod = false;
			jClassView.m_bExcludePropertyMethod = false;
			drClass = ClassRow(Extract(m_strTestDLL, jClassView), "Sample");
			Assert.True((bool)MethodRow(drClass, "CountAll")["IsStatic"]);
			foreach( string strAccessor in new[] { "get_Name", "set_Name" } )
			{
				Assert.Equal("PropertyMethod", MethodRow(drClass, strAccessor)["MethodType"]);
				// Even set_Name, which takes a value, is expected to get no parameter rows.
				Assert.Empty(MethodRow(drClass, strAccessor).GetChildRows("Method2Param"));
			}
		}

		[Fact]
		public void Export_WritesWrappersForSelectedMethodsAndNoteForClassWithNoneSelected()
		{
			JClassView jClassView = Extract(m_strTestDLL);
			jClassView.m_strOption_MethodHeaderText = "[WebMethod(EnableSession=true)]";
			DataRow drClass = ClassRow(jClassView, "Sample");
			// With the default options, static methods and property accessors are left out.
			Assert.Null(MethodRow(drClass, "CountAll"));
			Assert.Null(MethodRow(drClass, "get_Name"));
			// A method is exported only when both its class row and its method row are flagged.
			// SampleOther is flagged with no method selected, so it gets the note text.
			drClass["UserSelectedToExport"] = true;
			MethodRow(drClass, "Check")["UserSelectedToExport"] = true;
			ClassRow(jClassView, "SampleOther")["UserSelectedToExport"] = true;

			StringBuilder strb_Output = new StringBuilder();
			string strError = "";
			int nTotalClass_ToExport = 0;
			int nTotalMethod_ToExport = 0;
			Assert.True(jClassView.ExportAllSelectedMethod(ref strb_Output, ref strError, ref nTotalClass_ToExport, ref nTotalMethod_ToExport));
			string strOutput = strb_Output.ToString();
			Assert.Contains("#region Sample  (ClassViewExtract.Tests) ", strOutput);
			// The expected wrapper contains the header text, then the signature with "ref" and its
			// extra spaces. Next comes a temporary instance of the class, then a call that
			// forwards the arguments with ref kept. All lines are joined by "\r\n".
			Assert.Contains("[WebMethod(EnableSession=true)]\r\npublic bool Check(  ref  int nA, string strB )\r\n{\r\nSample Sample_Temp = new Sample();\r\nreturn Sample_Temp.Check(ref  nA, strB);\r\n}", strOutput);
			Assert.Contains("#region SampleOther  (ClassViewExtract.Tests) \r\n\r\n/// <summary>\r\n/// Auto generation note: No method is selected", strOutput);
			// Two classes (Sample and SampleOther) are counted but only one method, because
			// SampleOther has none selected.
			Assert.Equal(2, nTotalClass_ToExport);
			Assert.Equal(1, nTotalMethod_ToExport);
		}

		[Fact]
		public void Export_AfterSecondExtractionInSameJClassView()
		{
			// The inner Extract loads the program DLL, and the outer one adds the test DLL to the
			// same DataSet. Every class and method row is then flagged.
			JClassView jClassView = Extract(m_strTestDLL, Extract(m_strProgramDLL));
			foreach( string strTable in new[] { "ClassInfo", "MethodInfo" } )
				foreach( DataRow drData in jClassView.m_dsClassView.Tables[strTable].Rows )
					drData["UserSelectedToExport"] = true;

			StringBuilder strb_Output = new StringBuilder();
			string strError = "";
			int nTotalClass_ToExport = 0;
			int nTotalMethod_ToExport = 0;
			// strError is passed as the assertion message, so a failed export shows its reason.
			Assert.True(jClassView.ExportAllSelectedMethod(ref strb_Output, ref strError, ref nTotalClass_ToExport, ref nTotalMethod_ToExport), strError);
			foreach( DataRow drMethod in jClassView.m_dsClassView.Tables["MethodInfo"].Rows )
				Assert.Contains(" " + drMethod["MethodName"] + "(", strb_Output.ToString());
			Assert.Contains("public bool Check(  ref  int nA, string strB )", strb_Output.ToString());
		}

		[Fact]
		public void Start_ListsThenExportsSelection()
		{
			// Console.Out is redirected to capture each run's output separately. The finally block
			// restores it even when an assertion throws.
			TextWriter twOriginal = Console.Out;
			StringWriter swList = new StringWriter();
			StringWriter swExport = new StringWriter();
			try
			{
				Console.SetOut(swList);
				Assert.Equal(0, RunStart(m_strProgramDLL));
				// The method ID is read from the listing output rather than written into the test,
				// so the export step uses whatever ID the listing assigned.
				Match mMethod = Regex.Match(swList.ToString(), @"M(\d+) System.Boolean CheckForMethodWithSameDeclaringType\(System.String strMethod_DeclaringType, System.String strNameSpace, System.String strClassName\)");
				Assert.True(mMethod.Success);
				Assert.Contains("C0 ClassViewExtract.JClassView", swList.ToString());

				Console.SetOut(swExport);
				Assert.Equal(0, RunStart(m_strProgramDLL, "--header", "[Exported]", "C0", "M" + mMethod.Groups[1].Value));
			}
			finally
			{
				Console.SetOut(twOriginal);
			}
			Assert.Contains("[Exported]\r\npublic bool CheckForMethodWithSameDeclaringType(", swExport.ToString());
			Assert.Contains("Exported 1 classes, 1 methods.", swExport.ToString());
			// This runs after the console has been restored. An ID with no matching row must give
			// exit code 1.
			Assert.Equal(1, RunStart(m_strProgramDLL, "M99999"));
		}

		private static int RunStart(params string[] args)
		{
			// The assembly's entry point is Main. The args array is wrapped in an object[] because
			// Main takes the whole string[] as its single parameter, and the boxed int result is
			// unboxed.
			return (int)typeof(JClassView).Assembly.EntryPoint.Invoke(null, new object[] { args });
		}

		[Fact]
		public void Rules_PropertyAccessorsParamRowsAndDeclaringType()
		{
			JClassView jClassView = new JClassView();
			ArrayList al_PropertyMethod = new ArrayList();
			MemberInfo[] memberInfoList = typeof(SignatureSamples).GetMembers();
			jClassView.CollectPropertyMethod(ref al_PropertyMethod, ref memberInfoList);
			JClassView.udt_MethodViewInfo udt_MethodView = new JClassView.udt_MethodViewInfo();
			// The expected result depends on whether the name contains "TestProperty". The two
			// accessors of TestProperty_Class1 give false. TestMethod_Class1, Run and get_Missing,
			// whose property doesn't exist, give true, so a "get_" prefix alone doesn't decide the
			// result.
			foreach( string strMethodName in new[] { "get_TestProperty_Class1", "set_TestProperty_Class1", "TestMethod_Class1", "get_Missing", "Run" } )
			{
				udt_MethodView.strMethodName = strMethodName;
				Assert.Equal(!strMethodName.Contains("TestProperty"), jClassView.CheckIsProprtyMethod(ref udt_MethodView, ref al_PropertyMethod));
			}

			jClassView.MakeDataSet();
			// Constraints are switched off because no MethodInfo row with ID 7 exists for these
			// parameter rows to refer to.
			jClassView.m_dsClassView.EnforceConstraints = false;
			// The types pick one overload, and MakeByRefType matches ref parameters, which are
			// then listed with a trailing "&".
			MethodInfo methodJ = typeof(OverloadSamples).GetMethod("TestMethod5_Class2", new[] { typeof(int).MakeByRefType(), typeof(double).MakeByRefType(), typeof(long).MakeByRefType(), typeof(int) });
			udt_MethodView.nMethodID = 7;
			udt_MethodView.bIsPropertyMethod = true;
			// With bIsPropertyMethod set, no parameter rows are written at all.
			jClassView.RetrieveMethodAndParamInfo(ref udt_MethodView, methodJ);
			Assert.Empty(jClassView.m_dsClassView.Tables["ParamInfo"].Rows);
			udt_MethodView.bIsPropertyMethod = false;
			jClassView.RetrieveMethodAndParamInfo(ref udt_MethodView, methodJ);
			// Each expected row reads as method ID, name, type, zero-based position and IsRef.
			// Only the three by-ref parameters, at positions 0 to 2, have IsRef set to True.
			Assert.Equal(new[] { "7 nA System.Int32& 0 True", "7 dblB System.Double& 1 True", "7 lngC System.Int64& 2 True", "7 nD System.Int32 3 False" },
				jClassView.m_dsClassView.Tables["ParamInfo"].Rows.Cast<DataRow>().Select(dr => dr["MethodID"] + " " + dr["ParameterName"] + " " + dr["ParameterType"] + " " + dr["ParameterPosition"] + " " + dr["IsRef"]));

			// The declaring type matches only when it equals namespace + "." + class name. An
			// inherited declaring type such as System.Object does not match.
			Assert.True(jClassView.CheckForMethodWithSameDeclaringType("ClassViewExtract.JClassView", "ClassViewExtract", "JClassView"));
			Assert.False(jClassView.CheckForMethodWithSameDeclaringType("System.Object", "ClassViewExtract", "JClassView"));
		}
	}
}

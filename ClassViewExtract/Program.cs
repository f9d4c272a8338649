/*
 * Reads flags into the option fields of a JClassView, loads one assembly into its class-view
 * DataSet, and then works in one of two modes. If no selection IDs follow the DLL path, it lists
 * every namespace, class and method with its ID. Otherwise it flags the rows named by those IDs,
 * asks JClassView to export them, and prints the generated text with a count line. Any failure
 * goes through Fail, which writes to standard error and gives exit code 1. Success returns 0.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace ClassViewExtract
{
	/// <summary>
	/// Console start: ClassViewExtract &lt;dll&gt; [--static] [--properties] [--header TEXT] [C&lt;classID&gt; | M&lt;methodID&gt;]...
	/// Lists what JClassView extracts, or exports the selected classes and methods.
	/// </summary>
	internal class Program
	{
		private static int Main(string[] args)
		{
			JClassView jClassView = new JClassView();
			ArrayList alSelected = new ArrayList();
			string strFilePath = null;
			for( int i=0; i<args.Length; i++ )
			{
				// A flag is matched wherever it appears. The first argument that isn't a flag is
				// the DLL path, and every later one is a selection ID, so "--static" placed after
				// the IDs still takes effect.
				if( args[i] == "--static" )
					jClassView.m_bExcludeStaticMethod = false;
				else if( args[i] == "--properties" )
					jClassView.m_bExcludePropertyMethod = false;
				else if( args[i] == "--header" )
				{
					// The pre-increment consumes the next argument as the header text. When
					// "--header" is the last argument, i reaches args.Length and the run fails
					// before it can index past the end.
					if( ++i == args.Length )
						return Fail("Missing TEXT after --header.");
					jClassView.m_strOption_MethodHeaderText = args[i];
				}
				else if( null == strFilePath )
					strFilePath = args[i];
				else
					alSelected.Add(args[i]);
			}
			if( null == strFilePath )
				return Fail("Missing argument: ClassViewExtract <dll> [--static] [--properties] [--header TEXT] [C<classID> | M<methodID>]...");

			jClassView.MakeDataSet();
			try
			{
				// Path.GetFullPath resolves a relative path against the current directory.
				jClassView.ExtractDLLMethod(Path.GetFullPath(strFilePath));
			}
			catch(Exception eJ)
			{
				return Fail("Cannot load " + strFilePath + ": " + eJ.Message);
			}

			if( alSelected.Count == 0 )
			{
				foreach( object objNameSpace in jClassView.m_alNameSpace )
					Console.WriteLine("Namespace " + objNameSpace);
				foreach( DataRow drClass in jClassView.m_dsClassView.Tables["ClassInfo"].Rows )
				{
					// Prints lines such as "C0 ClassViewExtract.JClassView". The number after C or
					// M is the ID that export mode accepts back.
					Console.WriteLine("C" + drClass["ClassID"] + " " + drClass["Namespace"] + "." + drClass["ClassName"]);
					foreach( DataRow drMethod in drClass.GetChildRows("Class2Method") )
					{
						// Parameters are ordered by ParameterPosition and joined as "type name".
						// For example, a ref int and a string give "System.Int32& nA,
						// System.String strB".
						string strParams = string.Join(", ", drMethod.GetChildRows("Method2Param").OrderBy(drParam => (int)drParam["ParameterPosition"]).Select(drParam => drParam["ParameterType"] + " " + drParam["ParameterName"]));
						string strType = drMethod["MethodType"].ToString() == "PropertyMethod" ? "  PropertyMethod" : "";
						Console.WriteLine("  M" + drMethod["MethodID"] + " " + drMethod["MethodReturnValue"] + " " + drMethod["MethodName"] + "(" + strParams + ")" + strType);
					}
				}
				return 0;
			}

			foreach( string strSelected in alSelected )
			{
				DataRow drData = null;
				int nID;
				// "M12" parses as method 12. An argument shorter than two characters, one with a
				// non-numeric tail, or one with any prefix other than C or M leaves drData null,
				// and the whole run aborts. One bad ID such as "M99999" therefore means nothing is
				// exported.
				if( strSelected.Length > 1 && int.TryParse(strSelected.Substring(1), out nID) )
				{
					if( strSelected[0] == 'C' )
						jClassView.GetClassInfo_DataRowIndex(nID, ref drData);
					else if( strSelected[0] == 'M' )
						jClassView.GetMethodInfo_DataRowIndex(nID, ref drData);
				}
				if( null == drData )
					return Fail("No class or method row for " + strSelected + ".");
				drData["UserSelectedToExport"] = true;
			}

			StringBuilder strb_Output = new StringBuilder();
			string strError = "";
			int nTotalClass_ToExport = 0;
			int nTotalMethod_ToExport = 0;
			// Both totals come back through ref parameters. On false, strError carries the message
			// that is printed.
			if( jClassView.ExportAllSelectedMethod(ref strb_Output, ref strError, ref nTotalClass_ToExport, ref nTotalMethod_ToExport) == false )
				return Fail(strError);
			Console.Write(strb_Output.ToString());
			Console.WriteLine("Exported " + nTotalClass_ToExport + " classes, " + nTotalMethod_ToExport + " methods.");
			return 0;
		}

		private static int Fail(string strMessage)
		{
			Console.Error.WriteLine(strMessage);
			return 1;
		}
	}
}

/*
 * Reads the public classes of an assembly file through reflection into a DataSet of three linked
 * tables (classes, their methods and the methods' parameters), then turns the rows marked for
 * export into C# source text for wrapper methods. MakeDataSet must run once first to build the
 * tables and the Class2Method and Method2Param relations. ExtractDLLMethod or RetrieveClassInfo
 * then clear and refill the tables, storing every class and method row with UserSelectedToExport
 * false. Those flags must be set to true on class and method rows before ExportAllSelectedMethod
 * emits anything for them. Each emitted method carries m_strOption_MethodHeaderText above it,
 * creates a new instance of its class and forwards its arguments to the method of the same name.
 */
using System;
using System.Collections;
using System.Data;

using System.Text;
using System.Reflection;

namespace ClassViewExtract
{
	/// <summary>
	/// Summary description for JClassView.
	/// </summary>
	public class JClassView
	{
		/// <summary>
		/// Carries one ClassInfo row between reflection, the table and the exporter; nClassID is
		/// filled only when ExportAllSelectedMethod reads rows back.
		/// </summary>
		public struct udt_ClassViewInfo
		{
			public int nClassID;
			public string strNameSpace;
			public string strClassName;
			public bool bUserSelectedToExport;

		}

		/// <summary>
		/// Holds one MethodInfo row; one instance is reused for every method in a retrieval pass,
		/// so each field is overwritten per method before the row is stored.
		/// </summary>
		public struct udt_MethodViewInfo
		{
			public int     nClassID;
			public int     nMethodID;			
			public string  strMethodName;
			public string  strMethodType;
			public string  strDeclaringType;
			public string  strMethodReturnValue;
			public bool    bIsStatic;
			public bool    bIsPublic;
			public bool    bIsPropertyMethod;
			public bool    bUserSelectedToExport;
		}

		/// <summary>
		/// Values for one ParamInfo row; nRunningNumber is not written in this class, because the
		/// table's RunningNumber column numbers rows itself.
		/// </summary>
		public struct udt_ParamInfo
		{
			public int nRunningNumber;
			public int nMethodID;
			public string strParameterName;
			public string strParameterType;
			public int nParameterPostion;
			public bool bIsRef;
		}

		/// <summary>
		/// When true (the constructor's default), property accessors are left out of MethodInfo;
		/// when false they are stored with MethodType "PropertyMethod" but get no parameter rows.
		/// </summary>
		public bool m_bExcludePropertyMethod;
		/// <summary>
		/// When true (the default), static methods are skipped during retrieval.
		/// </summary>
		public bool m_bExcludeStaticMethod;

		/// <summary>
		/// Text written on its own line above every generated method.
		/// </summary>
		public string m_strOption_MethodHeaderText;
		/// <summary>
		/// Has no tables until MakeDataSet adds ClassInfo, MethodInfo and ParamInfo; retrieval,
		/// export and the lookup helpers reach them by those names.
		/// </summary>
		public DataSet m_dsClassView = new DataSet("Class_View");
		/// <summary>
		/// Distinct namespaces of the retrieved classes in first-seen order, rebuilt by each
		/// RetrieveClassInfo call.
		/// </summary>
		public ArrayList m_alNameSpace = new ArrayList();
		
		
		
		public JClassView()
		{
			m_strOption_MethodHeaderText = "[WebMethod]";
			m_bExcludePropertyMethod = true;
			m_bExcludeStaticMethod = true;
		}

        /// <summary>
        /// Only forwards to RetrieveClassInfo, so MakeDataSet must have been called first or
        /// nothing is loaded.
        /// </summary>
        public void ExtractDLLMethod(string strFilePath)
        {
            RetrieveClassInfo(strFilePath);

        }
		
		/// <summary>
		/// Adds one ParamInfo row per parameter, linked through udt_MethodView.nMethodID, which the
		/// caller must set to the method's new MethodID first. A single udt_ParamInfo is reused;
		/// its values go into a fresh row on each add. By-ref parameters keep reflection's trailing
		/// '&amp;' in the type text, e.g. "System.Int32&amp;", with bIsRef true.
		/// </summary>
		public void RetrieveMethodAndParamInfo(ref udt_MethodViewInfo udt_MethodView, MethodInfo methodJ)
		{
			if( udt_MethodView.bIsPropertyMethod == true)
				return;

			ParameterInfo[] ParameterInfoJList;
			ParameterInfoJList = methodJ.GetParameters();
			udt_ParamInfo udt_Param;
			udt_Param = new udt_ParamInfo();
			foreach( ParameterInfo paramInfoJ in ParameterInfoJList )
			{
				udt_Param.nMethodID = udt_MethodView.nMethodID;
				udt_Param.strParameterName = paramInfoJ.Name;
				udt_Param.strParameterType = paramInfoJ.ParameterType.ToString();
				udt_Param.nParameterPostion = paramInfoJ.Position;
				udt_Param.bIsRef = paramInfoJ.ParameterType.IsByRef;
				AddIntoDataSet_ParamInfo(ref udt_Param);
			}
			Array.Clear(ParameterInfoJList, 0, ParameterInfoJList.Length);
			ParameterInfoJList=null;

		}

		public void RetrieveClassInfo(string strFilePath)
		{		

			// Without MakeDataSet the DataSet has no tables and nothing is loaded. The clears that
			// follow go from child table to parent, so no method or parameter row is left pointing
			// at a removed parent.
			if( m_dsClassView.Tables.Count == 0 )
				return;

			// clear old data to allow regeneration
			m_dsClassView.Tables["ParamInfo"].Rows.Clear();
			m_dsClassView.Tables["MethodInfo"].Rows.Clear();
			m_dsClassView.Tables["ClassInfo"].Rows.Clear();

			string strNamesSpace_Original;
		
			// LoadFile expects an absolute path; a failed load throws straight out of this method,
			// as nothing here catches it.
			Assembly liveAssembly = Assembly.LoadFile(strFilePath);					
			
			// GetExportedTypes yields the publicly visible types, nested ones included; the loop
			// then keeps only classes that have a namespace.
			Type[] publicTypeList = liveAssembly.GetExportedTypes();
			
			udt_ClassViewInfo udt_ClassView;
			udt_ClassView = new udt_ClassViewInfo();
			
			udt_MethodViewInfo udt_MethodView;
			udt_MethodView= new udt_MethodViewInfo();

			ArrayList al_PropertyMethod = new ArrayList();
			
			m_alNameSpace.Clear();
			int nClassCount = 0;
			foreach(Type typeJ in publicTypeList) //public Class only
			{	
				// Interfaces, structs and enums are skipped here; types in the global namespace,
				// whose Namespace is null, at the next check.
				if ( false == typeJ.IsClass )
				{
					continue;
				}
				strNamesSpace_Original = typeJ.Namespace;
				
				if ( null == strNamesSpace_Original )
				{
					continue;
				}

				// The linear scan keeps m_alNameSpace free of duplicates.
				bool bNameSpaceAdded=false;
				for( int z=0; z<m_alNameSpace.Count; z++ )
					if( m_alNameSpace[z].ToString() == strNamesSpace_Original )
					{
						bNameSpaceAdded = true;
						break;
					}
				if( bNameSpaceAdded == false )
					m_alNameSpace.Add(strNamesSpace_Original);

				udt_ClassView.strNameSpace = typeJ.Namespace;
				udt_ClassView.strClassName = typeJ.Name;
				udt_ClassView.bUserSelectedToExport = false;
				// AddIntoDataSet_ClassInfo replaces this with the new row's auto-assigned ClassID,
				// the parent key for all of this class's method rows.
				int nMaxClassID=0;
				AddIntoDataSet_ClassInfo(ref udt_ClassView, ref nMaxClassID);
				
				//methodInfo
				MethodInfo[] methodInfoJList = typeJ.GetMethods();


				// The type's property names, gathered from GetMembers, let CheckIsProprtyMethod
				// tell accessors such as get_Count from ordinary methods that merely start with
				// get_ or set_; the list is cleared per type so one class's names can't match
				// another's methods.
				al_PropertyMethod.Clear();
				MemberInfo[] memberInfoJList = typeJ.GetMembers();
				CollectPropertyMethod(ref al_PropertyMethod, ref memberInfoJList);
				foreach(MethodInfo  methodJ in methodInfoJList )
				{
					
					udt_MethodView.nClassID = nMaxClassID;
					udt_MethodView.strMethodName = methodJ.Name;
					udt_MethodView.strMethodType = methodJ.MemberType.ToString();
					udt_MethodView.strDeclaringType =  methodJ.DeclaringType.ToString();
					udt_MethodView.strMethodReturnValue = methodJ.ReturnType.ToString();
					udt_MethodView.bIsStatic = methodJ.IsStatic;
					udt_MethodView.bIsPublic = methodJ.IsPublic;
					// Reset each pass because the struct is reused: a previous accessor's true
					// would otherwise carry over to this method.
					udt_MethodView.bIsPropertyMethod = false;
					udt_MethodView.bUserSelectedToExport = false;


					// GetMethods also returns inherited members; only methods whose declaring type
					// is this class are kept. E.g. for class Ns.Calc, ToString inherited from
					// System.Object has declaring type "System.Object", not "Ns.Calc", and is
					// skipped.
					if( CheckForMethodWithSameDeclaringType(udt_MethodView.strDeclaringType, typeJ.Namespace, typeJ.Name) == false )
					{continue;}

					if( m_bExcludeStaticMethod == true && udt_MethodView.bIsStatic == true )
					{
						continue;
					}

					//property method
					if( CheckIsProprtyMethod(ref udt_MethodView, ref al_PropertyMethod) == false )
					{
						// Reached only for a get_ or set_ accessor of a property this type
						// exposes.
						if(m_bExcludePropertyMethod == true)
						{
							continue;
						}
						else
						{
							udt_MethodView.strMethodType = "PropertyMethod";
							udt_MethodView.bIsPropertyMethod = true;
						}
					}

					// AddIntoDataSet_MethodInfo overwrites this with the new row's MethodID.
					int nMethodID=0;
					AddIntoDataSet_MethodInfo(ref udt_MethodView, ref nMethodID);
				
					// Accessor rows stop here, with no nMethodID update and no parameter rows.
					if( udt_MethodView.bIsPropertyMethod == true )
						continue;

					// Must be set before RetrieveMethodAndParamInfo, which links each parameter
					// row to this ID.
					udt_MethodView.nMethodID = nMethodID;
					
					//param info
					RetrieveMethodAndParamInfo(ref udt_MethodView, methodJ);
				}

				Array.Clear(methodInfoJList, 0, methodInfoJList.Length);
				Array.Clear(memberInfoJList, 0, memberInfoJList.Length);
				methodInfoJList = null;
				memberInfoJList = null;
				al_PropertyMethod.Clear();
				nClassCount++;
				// Counts processed classes against all exported types, skipped ones included; e.g.
				// 10 exported types of which 3 are interfaces end on "Type 7 of 10".
				Console.Write("Type " + nClassCount.ToString() + " of " + publicTypeList.Length.ToString() + " had done.\r\n");

			}
			
		}

		/// <summary>
		/// Run once and before retrieval: MakeDataRelation needs all three tables to exist, and
		/// adding tables with the same names a second time makes DataTableCollection.Add throw.
		/// </summary>
		public void MakeDataSet()
		{
				MakeClassInfoTable();
				MakeMethodInfoTable();
				MakeParamInfoTable();
				MakeDataRelation();
		}

		/// <summary>
		/// Each relation also adds a foreign key constraint by default, so every MethodInfo.ClassID
		/// must match a ClassInfo row and every ParamInfo.MethodID a MethodInfo row; the export
		/// code follows these relations by the names "Class2Method" and "Method2Param".
		/// </summary>
		private void MakeDataRelation()
		{


			//Class - Method
			//1 class to many method
			DataColumn dcParent = m_dsClassView.Tables["ClassInfo"].Columns["ClassID"];
			DataColumn dcChild = m_dsClassView.Tables["MethodInfo"].Columns["ClassID"];

			DataRelation drJ =
				new DataRelation("Class2Method", dcParent, dcChild);

			m_dsClassView.Tables["MethodInfo"].ParentRelations.Add(drJ);


			//method -param
			//1 method to many param
			dcParent = m_dsClassView.Tables["MethodInfo"].Columns["MethodID"];
			dcChild = m_dsClassView.Tables["ParamInfo"].Columns["MethodID"];

			drJ =
				new DataRelation("Method2Param", dcParent, dcChild);

			m_dsClassView.Tables["ParamInfo"].ParentRelations.Add(drJ);


		}

		/// <summary>
		/// RunningNumber is an auto-numbered, read-only primary key, so each parameter row gets its
		/// key from the table.
		/// </summary>
		private void MakeParamInfoTable()
		{
			DataTable dt = new DataTable("ParamInfo");

			DataColumn dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.Int32");
			dc.ColumnName = "RunningNumber";
			dc.AutoIncrement = true;
			dc.Caption = "RunningNumber";
			dc.ReadOnly = true;
			dc.Unique = true;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.Int32");
			dc.ColumnName = "MethodID";
			dc.AutoIncrement = false;
			dc.Caption = "MethodID";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.String");
			dc.ColumnName = "ParameterName";
			dc.AutoIncrement = false;
			dc.Caption = "ParameterName";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.String");
			dc.ColumnName = "ParameterType";
			dc.AutoIncrement = false;
			dc.Caption = "ParameterName";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.Int32");
			dc.ColumnName = "ParameterPosition";
			dc.AutoIncrement = false;
			dc.Caption = "nParameterPostion";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.Boolean");
			dc.ColumnName = "IsRef";
			dc.AutoIncrement = false;
			dc.Caption = "IsRef";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.Boolean");
			dc.ColumnName = "UserSelectedToExport";
			dc.AutoIncrement = false;
			dc.Caption = "UserSelectedToExport";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			DataColumn[] pkc = new DataColumn[1];
			pkc[0] = dt.Columns["RunningNumber"];
			dt.PrimaryKey = pkc; // default primary key

			
			m_dsClassView.Tables.Add(dt);

		}


		/// <summary>
		/// ClassID auto-increments with the default seed 0 and step 1, so the first class row gets
		/// 0, the next 1.
		/// </summary>
		private void MakeClassInfoTable()
		{
			DataTable dt = new DataTable("ClassInfo");

			DataColumn dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.Int32");
			dc.ColumnName = "ClassID";
			dc.AutoIncrement = true;
			dc.Caption = "ClassID";
			dc.ReadOnly = true;
			dc.Unique = true;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.String");
			dc.ColumnName = "Namespace";
			dc.AutoIncrement = false;
			dc.Caption = "Namespace";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.String");
			dc.ColumnName = "ClassName";
			dc.AutoIncrement = false;
			dc.Caption = "ClassName";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);


			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.Boolean");
			dc.ColumnName = "UserSelectedToExport";
			dc.AutoIncrement = false;
			dc.Caption = "UserSelectedToExport";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			DataColumn[] pkc = new DataColumn[1];
			pkc[0] = dt.Columns["ClassID"];
			dt.PrimaryKey = pkc; // default primary key

			
			m_dsClassView.Tables.Add(dt);


		}

		private void MakeMethodInfoTable()
		{
			DataTable dt = new DataTable("MethodInfo");

			DataColumn dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.Int32");
			dc.ColumnName = "MethodID";
			dc.AutoIncrement = true;
			dc.Caption = "MethodID";
			dc.ReadOnly = true;
			dc.Unique = true;
			dt.Columns.Add(dc);

			// ClassID is read-only, yet AddIntoDataSet_MethodInfo can still fill it on the new row
			// while it is detached; once the row is in the table it can't change.
			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.Int32");
			dc.ColumnName = "ClassID";
			dc.AutoIncrement = false;
			dc.Caption = "ClassID";
			dc.ReadOnly = true;
			dc.Unique = false;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.String");
			dc.ColumnName = "Namespace";
			dc.AutoIncrement = false;
			dc.Caption = "Namespce";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.String");
			dc.ColumnName = "ClassName";
			dc.AutoIncrement = false;
			dc.Caption = "ClassName";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.String");
			dc.ColumnName = "MethodName";
			dc.AutoIncrement = false;
			dc.Caption = "MethodName";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.String");
			dc.ColumnName = "MethodType";
			dc.AutoIncrement = false;
			dc.Caption = "MethodType";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.String");
			dc.ColumnName = "DeclaringType";
			dc.AutoIncrement = false;
			dc.Caption = "DeclaringType";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.String");
			dc.ColumnName = "MethodReturnValue";
			dc.AutoIncrement = false;
			dc.Caption = "MethodReturnValue";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.Boolean");
			dc.ColumnName = "IsStatic";
			dc.AutoIncrement = false;
			dc.Caption = "IsStatic";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.Boolean");
			dc.ColumnName = "IsPublic";
			dc.AutoIncrement = false;
			dc.Caption = "IsPublic";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.Boolean");
			dc.ColumnName = "bIsPropertyMethod";
			dc.AutoIncrement = false;
			dc.Caption = "bIsPropertyMethod";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.Boolean");
			dc.ColumnName = "UserSelectedToExport";
			dc.AutoIncrement = false;
			dc.Caption = "UserSelectedToExport";
			dc.ReadOnly = false;
			dc.Unique = false;
			dt.Columns.Add(dc);

			DataColumn[] pkc = new DataColumn[1];
			pkc[0] = dt.Columns["MethodID"];
			dt.PrimaryKey = pkc; // default primary key

			
			m_dsClassView.Tables.Add(dt);
		}

		/// <summary>
		/// Adds a ClassInfo row and returns its auto-assigned ClassID through nMaxClassID, read
		/// from the table's last row, where Rows.Add puts the new one; e.g. after rows with IDs 0
		/// and 1, the third class reads back 2.
		/// </summary>
		private void AddIntoDataSet_ClassInfo(ref udt_ClassViewInfo udt_ClsInfo, ref int nMaxClassID)
		{
			DataRow drData = m_dsClassView.Tables["ClassInfo"].NewRow();
			
			drData["Namespace"] = udt_ClsInfo.strNameSpace;
			drData["ClassName"] = udt_ClsInfo.strClassName;
			drData["UserSelectedToExport"] = udt_ClsInfo.bUserSelectedToExport;
			
			m_dsClassView.Tables["ClassInfo"].Rows.Add(drData);
			// AcceptChanges commits the row at once, so the table keeps no pending changes.
			m_dsClassView.Tables["ClassInfo"].AcceptChanges();

			nMaxClassID =  int.Parse(m_dsClassView.Tables["ClassInfo"].Rows[ m_dsClassView.Tables["ClassInfo"].Rows.Count - 1]["ClassID"].ToString());
			
			
		}

		/// <summary>
		/// Adds one parameter row; its RunningNumber comes from the table, and MethodID must name
		/// an existing MethodInfo row because of the Method2Param constraint.
		/// </summary>
		private void AddIntoDataSet_ParamInfo(ref udt_ParamInfo udt_MethodParam)
		{
			DataRow drData = m_dsClassView.Tables["ParamInfo"].NewRow();

			drData["MethodID"] = udt_MethodParam.nMethodID;
			drData["ParameterName"] = udt_MethodParam.strParameterName;
			drData["ParameterType"] = udt_MethodParam.strParameterType;
			drData["ParameterPosition"] = udt_MethodParam.nParameterPostion;
			drData["IsRef"] = udt_MethodParam.bIsRef;

			
			m_dsClassView.Tables["ParamInfo"].Rows.Add(drData);
			m_dsClassView.Tables["ParamInfo"].AcceptChanges();
		}	

		private void AddIntoDataSet_MethodInfo(ref udt_MethodViewInfo udt_MethodView, ref int nMethodID)
		{
			// Returns with nMethodID unchanged when MakeDataSet has not built the tables.
			if( m_dsClassView.Tables.Count == 0)
				return;

			DataRow drData = m_dsClassView.Tables["MethodInfo"].NewRow();

			drData["ClassID"] = udt_MethodView.nClassID;
			drData["MethodName"] = udt_MethodView.strMethodName; 
			drData["MethodType"] = udt_MethodView.strMethodType;
			drData["DeclaringType"] = udt_MethodView.strDeclaringType;
			drData["MethodReturnValue"] = udt_MethodView.strMethodReturnValue ;
			drData["IsStatic"] = udt_MethodView.bIsStatic;
			drData["IsPublic"] = udt_MethodView.bIsPublic;
			drData["bIsPropertyMethod"] = udt_MethodView.bIsPropertyMethod;
			drData["UserSelectedToExport"] = udt_MethodView.bUserSelectedToExport;

			m_dsClassView.Tables["MethodInfo"].Rows.Add(drData);
			m_dsClassView.Tables["MethodInfo"].AcceptChanges();

			// Same read-back as for ClassInfo: the last row is the one just added, so its MethodID
			// is the new auto-assigned key.
			nMethodID = int.Parse(m_dsClassView.Tables["MethodInfo"].Rows[ m_dsClassView.Tables["MethodInfo"].Rows.Count - 1]["MethodID"].ToString());
		}

		/// <summary>
		/// Returns false only for an accessor: a name starting with "get_" or "set_" whose rest
		/// matches a collected property name. E.g. with property Count, "get_Count" gives "Count"
		/// and false; "Go" (under 4 characters) and "get_Data" with no Data property give true.
		/// </summary>
		public bool CheckIsProprtyMethod(ref udt_MethodViewInfo udt_MethodView, ref ArrayList al_PropertyMethod)
		{
			if( udt_MethodView.strMethodName.Length < 4 )
				return true;

			string first = udt_MethodView.strMethodName.Substring( 0, 4);

			if( first == "get_" || first == "set_" )
			{
				string strMethodNameJ = udt_MethodView.strMethodName.Substring(4);
				for( int i=0 ; i < al_PropertyMethod.Count; i++ )
				{
					if( strMethodNameJ == al_PropertyMethod[i].ToString())
					{
						return false;
					}
				}
			}


			return true;
		}
	
		/// <summary>
		/// Appends the name of each member whose MemberType is Property; the list is not cleared
		/// here, so the caller clears it per type.
		/// </summary>
		public void CollectPropertyMethod(ref ArrayList al_PropertyMethod, ref MemberInfo[] memberInfoJList )
		{

			for( int i=0 ; i < memberInfoJList.Length; i++ )
			{
				if( memberInfoJList[i].MemberType.ToString() == "Property" )
					al_PropertyMethod.Add(memberInfoJList[i].Name);
			}
			return;
		}

		/// <summary>
		/// True when the method's declaring type text equals namespace + "." + class name, e.g.
		/// "Ns" and "Calc" need exactly "Ns.Calc".
		/// </summary>
		public bool CheckForMethodWithSameDeclaringType(string strMethod_DeclaringType, string strNameSpace, string strClassName)
		{
			string strClassType_FullName;
			strClassType_FullName = "";
			strClassType_FullName = strNameSpace + "." + strClassName;
			
			if (strMethod_DeclaringType == strClassType_FullName )
			{
				return true;
			}
			return false;

		}

		private bool IsProperty(string strMemberType)
		{
			if ( strMemberType == "Property" )
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		private string ConvertToSyntaxCorrectKeyword(string strOriginal)
		{
			// Maps CLR short names to C# keywords, e.g. "Int32" to "int"; any name not in the map,
			// such as "DateTime", or a null input, is returned unchanged.
			switch ( strOriginal )
			{
			case "Void":	return "void";
			case "Int32":	return "int";
			case "Boolean":	return "bool";
			case "String":	return "string";
			case "Double":	return "double";
			case "Decimal":	return "decimal";
			case "Object":	return "object";
			case "Int32[]":	return "int[]";
			case "String[]":	return "string[]";
			}
			return strOriginal;

		}

		/// <summary>
		/// Keeps the text after the last dot, e.g. "System.Collections.ArrayList" gives
		/// "ArrayList"; blank input comes back as it was.
		/// </summary>
		private string ConvertToShortForm(string strOriginal)
		{

			if( strOriginal.Trim() == "" )
				return strOriginal;

			string strRET = "";
			char[] separator_Dot = new char[] {'.'};
			string[] splitted;
			splitted = strOriginal.Split(separator_Dot);
			strRET = splitted[splitted.Length-1];
			return strRET;
			
		}

		/// <summary>
		/// Drops one trailing '&amp;', the mark reflection gives by-ref types, e.g. "Int32&amp;"
		/// becomes "Int32"; the input must be non-empty because its last character is read.
		/// </summary>
		private string GetRidOf_Last_Ampersand(string strOriginal)
		{
			string strRET="";
			if( strOriginal[strOriginal.Length-1] ==  '&')
				strRET = strOriginal.Substring(0, strOriginal.Length-1);
			else
				strRET = strOriginal;
			return strRET;

		}

		/// <summary>
		/// Find returns null, not an exception, when no row has the ID, so true means only that the
		/// lookup ran and drData must still be checked for null; false comes from an exception such
		/// as a missing table.
		/// </summary>
		public bool GetClassInfo_DataRowIndex(int nClassID, ref DataRow drData )
		{
			try
			{
				drData = m_dsClassView.Tables["ClassInfo"].Rows.Find(nClassID);
			}
			catch
			{
				return false;
			}
			return true;

		}

		/// <summary>
		/// Same contract as GetClassInfo_DataRowIndex, applied to MethodInfo by MethodID.
		/// </summary>
		public bool GetMethodInfo_DataRowIndex(int nMethodID, ref DataRow drData )
		{
			try
			{
				drData = m_dsClassView.Tables["MethodInfo"].Rows.Find(nMethodID);
			}
			catch
			{
				return false;
			}
			return true;

		}
		
		/// <summary>
		/// Appends one #region per selected class that has stored methods, holding the wrapper for
		/// each selected method of that class, and counts the selected classes and methods through
		/// the ref totals, which start at zero.
		/// </summary>
		public bool ExportAllSelectedMethod( ref StringBuilder strb_Output, ref string strError, ref int nTotalClass_ToExport, ref int nTotalMethod_ToExport)
		{

			try
			{
				string strJ="";

			
				udt_ClassViewInfo udt_ClassView;
				udt_ClassView = new udt_ClassViewInfo();
			
				udt_MethodViewInfo udt_MethodView;
				udt_MethodView= new udt_MethodViewInfo();
				nTotalClass_ToExport = 0;
				nTotalMethod_ToExport = 0;

				//only export those class that user had selected.
				//only export those method that user had selected.
				//generate the other body code for the method as well.
				foreach(DataRow drClass in m_dsClassView.Tables["ClassInfo"].Rows)
				{
					udt_ClassView.nClassID = int.Parse(drClass["ClassID"].ToString());
					udt_ClassView.strNameSpace = drClass["Namespace"].ToString();
					udt_ClassView.strClassName = drClass["ClassName"].ToString();
					udt_ClassView.bUserSelectedToExport = bool.Parse(drClass["UserSelectedToExport"].ToString());

					if( udt_ClassView.bUserSelectedToExport == false )
						continue;

					nTotalClass_ToExport += 1;
					// A selected class with no method rows still counts toward
					// nTotalClass_ToExport but writes no region.
					DataRow[] drChildren = drClass.GetChildRows("Class2Method");
					if( drChildren.Length == 0)
					{
						continue;
					}
					strJ = "#region " + udt_ClassView.strClassName +  "  (" + udt_ClassView.strNameSpace + ") ";
					strb_Output.Append(strJ);					

					// Stays true when the class has method rows but none is selected; the region
					// then holds only an explanatory note.
					bool bEverythingNotSelectedForClass = true;
					foreach( DataRow  drMethod in drChildren)
					{

						bool bUserSelectedToExport_Method;
						bUserSelectedToExport_Method = bool.Parse(drMethod["UserSelectedToExport"].ToString());
						if( bUserSelectedToExport_Method == false)
							continue;

						nTotalMethod_ToExport += 1;
						bEverythingNotSelectedForClass = false;

						udt_MethodView.nMethodID = int.Parse(drMethod["MethodID"].ToString());
						udt_MethodView.nClassID = int.Parse(drMethod["ClassID"].ToString());

						udt_MethodView.strMethodName = drMethod["MethodName"].ToString();
						udt_MethodView.strMethodType = drMethod["MethodType"].ToString();
						udt_MethodView.strDeclaringType = drMethod["DeclaringType"].ToString();
						udt_MethodView.strMethodReturnValue = drMethod["MethodReturnValue"].ToString() ;
						udt_MethodView.bIsStatic = bool.Parse(drMethod["IsStatic"].ToString());
						udt_MethodView.bIsPublic = bool.Parse(drMethod["IsPublic"].ToString());
						udt_MethodView.bIsPropertyMethod = bool.Parse(drMethod["bIsPropertyMethod"].ToString());
						udt_MethodView.bUserSelectedToExport = bUserSelectedToExport_Method;
					
						strJ = "\r\n";
						strJ += ExportSingleMethod(udt_ClassView.strClassName, ref udt_MethodView);
						strb_Output.Append(strJ);

					}					
					if( bEverythingNotSelectedForClass == true )
					{
						strJ = "\r\n";
						strJ += "\r\n/// <summary>";
						strJ += "\r\n/// Auto generation note: No method is selected for this class for code generation.";
						strJ += "\r\n/// </summary>";
						strJ += "\r\n";
						strJ += "\r\n";

						strb_Output.Append(strJ);
					}

					strJ = "#endregion";
					strJ += "\r\n";
					strJ += "\r\n";
					strb_Output.Append(strJ);

				}
			}
			catch(Exception eJ)
			{
				// Any failure ends the export with the message in strError; text already appended
				// stays in strb_Output.
				strError = eJ.Message;
				return false;
			}
			return true;


		}

		/// <summary>
		/// Builds one wrapper method as text. E.g. class Calc with int Add(int a, int b) gives
		/// "[WebMethod]", then "public int Add(  int a, int b )", a body creating "Calc Calc_Temp =
		/// new Calc();" and "return Calc_Temp.Add( a, b);". The output compiles only where the
		/// class has a public parameterless constructor.
		/// </summary>
		public string ExportSingleMethod(string strClassName, ref udt_MethodViewInfo udt_MethodView)
		{
			
			// Find yields null for an unknown nMethodID, making GetChildRows throw; when called
			// from ExportAllSelectedMethod that ends in its catch.
			DataRow[] drChildren = m_dsClassView.Tables["MethodInfo"].Rows.Find(udt_MethodView.nMethodID).GetChildRows("Method2Param");
			bool bVoidReturn = false;
			string strParamHeader="";
			string strParamHeader_ignoreTypeInModuleCode = "";
			string strRET="";

			string strTemp_ClassName = strClassName + "_Temp";

			string strReturnType;
			// Return type text is shortened then mapped, e.g. "System.Int32" to "Int32" to "int";
			// "System.Void" becomes "void", which switches the body to a call without return.
			strReturnType = ConvertToShortForm(udt_MethodView.strMethodReturnValue);
			strReturnType = ConvertToSyntaxCorrectKeyword(strReturnType);
			if( strReturnType == "void")
				bVoidReturn = true;

			strRET = m_strOption_MethodHeaderText + "\r\n";
			strRET += "public ";			
			strRET += (strReturnType);
			strRET = strRET + " " + udt_MethodView.strMethodName;
			

			// With no parameter rows the signature and the forwarded call both get empty
			// parentheses.
			if(drChildren.Length == 0)
			{
				strRET += "()";
				strRET += "\r\n{\r\n";
				strRET += strClassName + " " + strTemp_ClassName + " = new " + strClassName + "();";
				strRET += "\r\n";
		
				if( bVoidReturn == false )
				{
					strRET += "return " + strTemp_ClassName + "." + udt_MethodView.strMethodName + "();";
				}
				else
				{
					strRET += strTemp_ClassName + "." + udt_MethodView.strMethodName + "();";
				}
				strRET += "\r\n";
				strRET += "}";
				strRET += "\r\n";				
				strRET += "\r\n";				
			}
			else
			{
				// Child rows need not come in parameter order, so each pass scans every row for
				// the one whose ParameterPosition equals nPosition, building the signature in 0,
				// 1, 2 order.
				int nParamCount = drChildren.Length;
				int nPosition = 0;
				for(int i=0; i<nParamCount; i++ )
				{
					DataRow drParamJ = drChildren[0];
					bool bFound_Param_in_desired_position = false;
					for( int j=0; j<nParamCount; j++ )
					{
						int nParamPosition_Found = int.Parse(drChildren[j]["ParameterPosition"].ToString());
						if(  nParamPosition_Found == nPosition )
						{
							drParamJ = drChildren[j];
							bFound_Param_in_desired_position = true;
							break;
						}
					}

					if( bFound_Param_in_desired_position == true )
					{
						udt_ParamInfo udt_ParamJ;
						udt_ParamJ = new udt_ParamInfo();
						udt_ParamJ.strParameterName = drParamJ["ParameterName"].ToString();
						udt_ParamJ.strParameterType = drParamJ["ParameterType"].ToString();
						udt_ParamJ.nParameterPostion = int.Parse(drParamJ["ParameterPosition"].ToString());
						udt_ParamJ.bIsRef = bool.Parse( drParamJ["IsRef"].ToString());

						// A comma goes before every parameter but the one at position 0, in both
						// the signature and the argument list.
						if(nPosition>0)
						{
							strParamHeader += ",";
							strParamHeader_ignoreTypeInModuleCode += ",";
						}
						// Out parameters are by-ref in reflection too, so they are also written
						// with ref.
						if( udt_ParamJ.bIsRef==true )
						{
							strParamHeader += " ref ";
							strParamHeader_ignoreTypeInModuleCode += "ref ";
						}
						string strConvJ;
						string strConvDash;
						string strConvDash2;
						// E.g. "System.Int32&" becomes "Int32&", then "Int32", then "int".
						strConvJ = ConvertToShortForm(udt_ParamJ.strParameterType);
						strConvDash = GetRidOf_Last_Ampersand(strConvJ);
						strConvDash2 = ConvertToSyntaxCorrectKeyword(strConvDash);



						strParamHeader += " "+ strConvDash2 + " " + udt_ParamJ.strParameterName;	
						strParamHeader_ignoreTypeInModuleCode += " " + udt_ParamJ.strParameterName;						

					}
					nPosition++;
				}

				// The typed list forms the signature; the names-only list, e.g. " a, b", forms the
				// arguments of the forwarded call.
				strRET = strRET + "( " + strParamHeader + " )";
				strRET += "\r\n{\r\n";
				strRET += strClassName + " " + strTemp_ClassName + " = new " + strClassName + "();";
				strRET += "\r\n";

				if( bVoidReturn == false )
				{
					strRET += "return " + strTemp_ClassName + "." + udt_MethodView.strMethodName + "(" + strParamHeader_ignoreTypeInModuleCode + ");";
				}
				else
				{
					strRET += strTemp_ClassName + "." + udt_MethodView.strMethodName + "(" + strParamHeader_ignoreTypeInModuleCode + ");";
				}
				strRET += "\r\n";
				strRET += "}";
				strRET += "\r\n";				
				strRET += "\r\n";				
				
			}
			
			
			
			

			return strRET;

		}
	
	}

}

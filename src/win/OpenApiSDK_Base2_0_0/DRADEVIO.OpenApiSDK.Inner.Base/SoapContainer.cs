/*
 * Holds a process-wide list of command tables. Each table is identified by the registering
 * object's type name joined to its first entry's command.
 */
using System;
using System.Collections;

namespace DRADEVIO.OpenApiSDK.Inner.Base
{
	/// <summary>
	/// 実装クラスが登録したコマンドテーブルの一覧
	/// </summary>
	public class SoapContainer
	{
		private static ArrayList m_arTblKey = new ArrayList();
		private static ArrayList m_arTbl = new ArrayList();

		/****************************************/
		/*	Function	:	RegiestCommandTbl		*/
		/*	ClassName	:	SoapContainer			*/
		/*	Param		:	tbl		:	コマンドテーブル	*/
		/*				:	obj		:	登録する実装クラス	*/
		/*	Comment		:	同じ実装クラスの同じテーブルは置き換える	*/
		/****************************************/
		public static void RegiestCommandTbl(ref Command[] tbl, object obj)
		{
			// tbl must have at least one element. Example: two registrations from the same class
			// with the same first cmd replace each other, leaving GetTblNum unchanged.
			string strKey = obj.GetType().FullName + ":" + tbl[0].cmd;
			lock (m_arTbl)
			{
				// The two lists stay in step, so a key's index is also its table's index.
				int index = m_arTblKey.IndexOf(strKey);
				if (index < 0)
				{
					m_arTblKey.Add(strKey);
					m_arTbl.Add(tbl);
				}
				else
				{
					m_arTbl[index] = tbl;
				}
			}
		}

		public static int GetTblNum()
		{
			return m_arTbl.Count;
		}

		public static Command[] GetCommandTbl(int index)
		{
			return (Command[])m_arTbl[index];
		}
	}
}

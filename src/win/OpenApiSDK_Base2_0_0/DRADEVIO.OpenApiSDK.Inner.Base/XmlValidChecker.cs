/*
 * Limits each session to the operation names listed for it, and allows every operation for a
 * session with no list.
 */
using System;
using System.Collections;

namespace DRADEVIO.OpenApiSDK.Inner.Base
{
	/// <summary>
	/// セッションごとに、装置のWSDLが持つオペレーション名を保持する
	/// </summary>
	public class XmlValidChecker
	{
		private Hashtable m_tbl = Hashtable.Synchronized(new Hashtable());

		public void Add(int iHash, ArrayList arOperation)
		{
			// Replaces any earlier list for the session; the list is stored by reference.
			m_tbl[iHash] = arOperation;
		}

		public void Remove(int iHash)
		{
			m_tbl.Remove(iHash);
		}

		/****************************************/
		/*	Function	:	IsValid					*/
		/*	ClassName	:	XmlValidChecker			*/
		/*	return		:	bool					*/
		/*	Comment		:	WSDLがまだないセッションは何もチェックしない	*/
		/****************************************/
		public bool IsValid(int iHash, string strOperation)
		{
			ArrayList arOperation = (ArrayList)m_tbl[iHash];
			// Contains compares with string equality, so the check is case-sensitive.
			return arOperation == null || arOperation.Contains(strOperation);
		}
	}
}

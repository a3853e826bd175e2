/*
 * Holds one row of a command table: an SDK command name, the SOAP operation it maps to, fixed
 * request items, and parallel path arrays. SdkSoapBase.ProcessCommand uses these to copy input
 * fields into request elements and response elements back into output objects.
 */
using System;

namespace DRADEVIO.OpenApiSDK.Inner.Base
{
	/// <summary>
	/// コマンドテーブルの1行: SDKのコマンドと装置のSOAPオペレーションの対応
	/// </summary>
	/// <remarks>各パス配列は0行目を使用し、空文字列の列は読み飛ばす</remarks>
	public class Command
	{
		public string cmd;					// SDKのコマンド名
		public string SoapCommand;			// 装置のオペレーション名
		public string SubItem;				// オペレーションの対象項目
		/// <summary>
		/// Read as [i,0] element path and [i,1] text; rows whose path is empty are skipped.
		/// </summary>
		public string[,] RequestItem;		// 固定の要求項目 (要素パス, 値)
		/// <summary>
		/// Column i here pairs with column i of the SOAP array, so the SOAP array needs at least as
		/// many columns.
		/// </summary>
		public string[,] InArgStructMem;	// 入力構造体のパス
		public string[,] InArgSoapMem;		// 入力SOAP要素のパス
		public string[,] OutArgStructMem;	// 出力構造体のパス
		public string[,] OutArgSoapMem;		// 出力SOAP要素のパス
		/// <summary>
		/// When true, the login user type, name and password are added under OperatorInfo in the
		/// SOAP header.
		/// </summary>
		public bool IsOperatorInfo;			// OperatorInfoヘッダを送るかどうか

		public Command(string cmd, string soapCommand, string subItem, string[,] requestItem,
			string[,] inArgStructMem, string[,] inArgSoapMem, string[,] outArgStructMem, string[,] outArgSoapMem, bool isOperatorInfo)
		{
			this.cmd = cmd;
			this.SoapCommand = soapCommand;
			this.SubItem = subItem;
			this.RequestItem = requestItem;
			this.InArgStructMem = inArgStructMem;
			this.InArgSoapMem = inArgSoapMem;
			this.OutArgStructMem = outArgStructMem;
			this.OutArgSoapMem = outArgSoapMem;
			this.IsOperatorInfo = isOperatorInfo;
		}
	}
}

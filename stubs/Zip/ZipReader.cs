// Replacement of the OrganicBit Zip.dll (outside code that no registry serves), not the
// original: only the members that SoapConnect's ZipService calls by reflection, reading
// the archive through System.IO.Compression.
using System.IO;
using System.IO.Compression;

namespace OrganicBit.Zip
{
	/// <summary>
	/// Zip書庫内の1エントリ
	/// </summary>
	public class ZipEntry
	{
		private ZipArchiveEntry m_entry;

		internal ZipEntry(ZipArchiveEntry entry)
		{
			m_entry = entry;
		}

		/// <summary>
		/// 書庫内のパス('/'区切り)
		/// </summary>
		public string Name
		{
			get { return m_entry.FullName; }
		}

		/// <summary>
		/// フォルダのエントリかどうか
		/// </summary>
		public bool IsDirectory
		{
			get { return m_entry.FullName.EndsWith("/"); }
		}
	}

	/// <summary>
	/// Zip書庫をエントリ順に読み出す
	/// </summary>
	public class ZipReader
	{
		private ZipArchive m_archive;
		private int m_index = -1;
		private ZipEntry m_current;
		private Stream m_stream;

		public ZipReader(string fileName)
		{
			m_archive = ZipFile.OpenRead(fileName);
		}

		/// <summary>
		/// 次のエントリへ進む。エントリがなければfalse
		/// </summary>
		public bool MoveNext()
		{
			CloseEntry();
			m_index++;
			if (m_index >= m_archive.Entries.Count)
			{
				m_current = null;
				return false;
			}
			m_current = new ZipEntry(m_archive.Entries[m_index]);
			if (m_current.IsDirectory == false)
			{
				m_stream = m_archive.Entries[m_index].Open();
			}
			return true;
		}

		public ZipEntry Current
		{
			get { return m_current; }
		}

		/// <summary>
		/// 現在のエントリの内容を読む。終わりなら0
		/// </summary>
		public int Read(byte[] buffer, int offset, int count)
		{
			if (m_stream == null)
			{
				return 0;
			}
			return m_stream.Read(buffer, offset, count);
		}

		public void Close()
		{
			CloseEntry();
			m_archive.Dispose();
		}

		private void CloseEntry()
		{
			if (m_stream != null)
			{
				m_stream.Close();
				m_stream = null;
			}
		}
	}
}

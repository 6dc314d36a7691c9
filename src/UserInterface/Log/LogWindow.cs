using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Text;

namespace UserInterface.Log
{
	/// <summary>
	/// 로그 화면
	/// </summary>
	public static partial class LogWindow
	{
		#region Definition..
		#region 로그 카운팅 관련
		//Warning 수
		private static int warningCount = 0;
		
		//Error 수
		private static int errorCount = 0;

		//Correction 수
		private static int correctionCount = 0;

		//로그 파일 이름
		private static string logFileName = null;

		//로그 저장 옵션
		private static int logSaveOption;

		//모아둔 로그 메시지
		private static MessageItem[] log = new MessageItem[0];

		//경고 수
		public static int WarningCount
		{ get { return warningCount; } }

		//에러 수
		public static int ErrorCount
		{ get { return errorCount; } }

		//수정 수
		public static int CorrectionCount
		{ get { return correctionCount; } }
		#endregion 로그 카운팅 관련 끝.

		#region 로그 창 업데이트 함수


		/// <summary>
		/// 로그 메시지를 로그 창에 추가함 (실제 변환함수)
		/// </summary>
		/// <param name="listView">listview</param>
		/// <param name="imageIndex">0 -> Warning; 1 -> Message; 2 -> Correction; 3 -> Error</param>
		/// <param name="logMessage">로그메시지</param>
		/// <param name="colorValueR">잘 모르겠지만 RGB색상표의 R을 담당함?</param>
		/// <param name="colorValueG">잘 모르겠지만 RGB색상표의 G을 담당함?</param>
		/// <param name="colorValueB">잘 모르겠지만 RGB색상표의 B을 담당함?</param>
		/// <param name="isBold">볼드</param>
		/// <param name="showAllways"></param>
		private static void AddLogListItem(ListView listView, int imageIndex, string logMessage, int colorValueR, int colorValueG, int colorValueB, bool isBold, bool showAllways)
		{
			// Under save option 3, only entries marked showAllways are shown; any other option
			// shows every entry.
			if (logSaveOption == 3 & showAllways)
			{
				ListViewItem item0 = new ListViewItem();
				item0.Text = logMessage;
				item0.ForeColor = Color.FromArgb(colorValueR, colorValueG, colorValueB);
				item0.ImageIndex = imageIndex;

				if (isBold)
				{
					FontStyle fontBold = FontStyle.Bold;
					Font font = new Font(item0.Font, fontBold);
					item0.Font = font;
				}

				listView.Items.Add(item0);
				listView.Items[listView.Items.Count - 1].EnsureVisible();
			}

			// The two branches never both run, so an entry is added to the list at most once.
			if (logSaveOption != 3)
			{
				ListViewItem item1 = new ListViewItem();
				item1.Text = logMessage;
				item1.ForeColor = Color.FromArgb(colorValueR, colorValueG, colorValueB);
				item1.ImageIndex = imageIndex;

				if (isBold)
				{
					FontStyle fontBold = FontStyle.Bold;
					Font font = new Font(item1.Font, fontBold);
					item1.Font = font;
				}

				listView.Items.Add(item1);
				listView.Items[listView.Items.Count - 1].EnsureVisible();
			}
			
			// The counters move on every call, including when the entry was not shown under option
			// 3, and also when ShowStrings redraws old entries, so filtering repeatedly inflates
			// the counts.
			switch (imageIndex)
			{
				case 0:
					warningCount++;
					break;
				case 3:
					errorCount++;
					break;
				case 2:
					correctionCount++;
					break;
			}
		}


		/// <summary>
		/// AddLogListItem(Info) 함수를 쓰기 전에 이 함수를 먼저 호출해줘야함.<br></br>
		/// <br></br>
		/// </summary>
		/// <param name="fileName">선택된 파일</param>
		/// <param name="autoSaveOption"></param>
		public static void SetLogFileName(string fileName, int autoSaveOption)
		{
			logFileName = fileName;

			// Path.GetDirectoryName throws on a null or empty name and returns null for a root
			// path, so fileName must include a directory part.
			if (!Directory.Exists(Path.GetDirectoryName(logFileName)))
				Directory.CreateDirectory(Path.GetDirectoryName(logFileName));

			// Option 2 appends every added entry to the file; option 3 restricts the list to
			// showAllways entries.
			logSaveOption = autoSaveOption;
		}

		/// <summary>
		/// 경고용 카운터 초기화 함수
		/// </summary>
		public static void ResetWarningCount()
		{
			warningCount = 0;
			errorCount = 0;
			correctionCount = 0;
		}

		/// <summary>
		/// 경고 창 결과를 보여주는 창*
		/// </summary>
		public static void ShowResults()
		{
		}

		/// <summary>
		/// 로그 메시지에 시간을 붙여 로그 창에 추가하고, 모아두고, 필요하면 파일에 저장함.
		/// </summary>
		/// <param name="listView">리스트 뷰(로그창)</param>
		/// <param name="messageID">0 -> Warning; 1 -> Message; 2 -> Correction; 3 -> Error</param>
		/// <param name="logMessage">로그메시지</param>
		/// <param name="colorValueR">RGB의 R</param>
		/// <param name="colorValueG">RGB의 G</param>
		/// <param name="colorValueB">RGB의 B</param>
		/// <param name="isBold">볼드</param>
		/// <param name="showAllways"></param>
		public static void Add(ListView listView, int messageID, string logMessage, int colorValueR, int colorValueG, int colorValueB, bool isBold, bool showAllways)
		{
			try
			{
				// The time text comes out as ": hh:mm:ss", and the message is joined with ": ",
				// for example ": 09:05:03: Done".
				DateTime now = DateTime.Now;
				string timeString = ": " + now.Hour.ToString("00") + ":" + now.Minute.ToString("00") + ":" + now.Second.ToString("00");

				AddLogListItem(listView, messageID, timeString + ": " + logMessage, colorValueR, colorValueG, colorValueB, isBold, showAllways);

				// The history grows by one slot per call, so adding n entries costs O(n²) copying
				// in all.
				Array.Resize<MessageItem>(ref log, log.Length + 1);
				log[log.Length - 1].Message = timeString + ": " + logMessage;
				log[log.Length - 1].MessageID = messageID;
				log[log.Length - 1].ColorValueR = colorValueR;
				log[log.Length - 1].ColorValueG = colorValueG;
				log[log.Length - 1].ColorValueB = colorValueB;
				log[log.Length - 1].IsBold = isBold;
				log[log.Length - 1].IsVisible = true;
				log[log.Length - 1].ShowAllways = showAllways;

				// Only save option 2 with a non-empty file name writes to disk; each call opens,
				// appends and closes the file.
				if (logSaveOption == 2 && logFileName != null && logFileName != "")
				{
					string line = timeString + ": " + logMessage + "\n";
					// Only errors get a prefix in the file; warnings and corrections are written
					// the same way as plain messages.
					if (messageID == 3)
						line = "[Error] " + line;

					// Each write uses UTF-16; a new StreamWriter on an existing file may write a
					// byte order mark again in the middle of the file.
					StreamWriter writer = new StreamWriter(new FileStream(logFileName, FileMode.Append), Encoding.Unicode);
					writer.Write(line);
					writer.Close();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// 모아둔 로그 메시지 중 선택된 종류만 로그 창에 다시 보여줌.
		/// </summary>
		/// <param name="listView">리스트 뷰(로그창)</param>
		/// <param name="showErrors">에러 표시 여부</param>
		/// <param name="showWarnings">경고 표시 여부</param>
		/// <param name="showCorrections">수정 표시 여부</param>
		/// <param name="showMessages">메시지 표시 여부</param>
		public static void ShowStrings(ListView listView, bool showErrors, bool showWarnings, bool showCorrections, bool showMessages)
		{
			// Redrawing goes through AddLogListItem, so the save-option and showAllways rules
			// apply again, and the warning, error and correction counters increase once more.
			listView.Items.Clear();
			for (int i = 0; i < log.Length; i++)
			{
				if (log[i].MessageID == 3 & showErrors)
					AddLogListItem(listView, log[i].MessageID, log[i].Message, log[i].ColorValueR, log[i].ColorValueG, log[i].ColorValueB, log[i].IsBold, log[i].ShowAllways);

				if (log[i].MessageID == 0 & showWarnings)
					AddLogListItem(listView, log[i].MessageID, log[i].Message, log[i].ColorValueR, log[i].ColorValueG, log[i].ColorValueB, log[i].IsBold, log[i].ShowAllways);

				if (log[i].MessageID == 2 & showCorrections)
					AddLogListItem(listView, log[i].MessageID, log[i].Message, log[i].ColorValueR, log[i].ColorValueG, log[i].ColorValueB, log[i].IsBold, log[i].ShowAllways);

				if (log[i].MessageID == 1 & showMessages)
					AddLogListItem(listView, log[i].MessageID, log[i].Message, log[i].ColorValueR, log[i].ColorValueG, log[i].ColorValueB, log[i].IsBold, log[i].ShowAllways);
			}
		}

		/// <summary>
		/// 로그 파일 저장
		/// </summary>
		/// <param name="listView">리스트 뷰(로그창)</param>
		/// <param name="FileName">파일 이름</param>
		public static void SaveLogFile(ListView listView, string FileName)
		{
		}

		/// <summary>
		/// 로그 창과 모아둔 메시지를 모두 지우는 함수.
		/// </summary>
		/// <param name="listView">리스트 뷰(로그창)</param>
		public static void Clear(ListView listView)
		{
			listView.Items.Clear();
			// Clearing empties the history but leaves the counters alone; ResetWarningCount resets
			// them.
			log = new MessageItem[] { };
		}

		/// <summary>
		/// 전체 선택
		/// </summary>
		/// <param name="listView">리스트 뷰(로그창)</param>
		public static void SelectAll(ListView listView)
		{
			for (int i = 0; i < listView.Items.Count; i++)
			{
				listView.Items[i].Selected = true;
			}
			listView.Focus();

		}

		/// <summary>
		/// listView에서 선택한 항목만 지움.
		/// </summary>
		/// <param name="listView">리스트 뷰(로그창)</param>
		public static void Delete(ListView listView)
		{
			// SelectedItems is a live view, so removing gg[0] shifts the next selected item to
			// index 0; the loop runs once for each item selected at the start.
			ListView.SelectedListViewItemCollection gg = listView.SelectedItems;
			for (int i = gg.Count, r = 0; r < i; r++)
			{
				int count = 0;
				while (count < gg.Count)
				{
					// Items deleted here are removed only from the list view; they stay in the
					// history and come back on the next ShowStrings.
					listView.Items.Remove(gg[count]);
					break;
				}

			}
		}

		/// <summary>
		/// clip보드로 복사
		/// </summary>
		/// <param name="listView">리스트 뷰(로그창)</param>
		public static void Copy(ListView listView)
		{
			string strLog = "";
			for (int ss = 0; ss < listView.Items.Count; ss++)
			{
				if (listView.Items[ss].Selected)
				{
					string tmpString = "";
					switch (listView.Items[ss].ImageIndex)
					{
						case 0:
							tmpString = "Warning: "; break;
						case 1:
							tmpString = "Info: "; break;
						case 2:
							tmpString = "Correction: "; break;
						case 3:
							tmpString = "Error: "; break;
						default:
							break;
					}

					// The text already begins with ": time", so a copied line reads like "Warning:
					// : : 09:05:03: msg".
					tmpString = tmpString + ": " + listView.Items[ss].Text + "\n";
					strLog = strLog + tmpString;

				}
			}
			// When nothing is selected, the clipboard is set to an empty string.
			Clipboard.SetData(DataFormats.StringFormat, strLog);

		}

		/// <summary>
		/// clip보드로 잘라냄.
		/// </summary>
		/// <param name="listView">리스트 뷰(로그창)</param>
		public static void Cut(ListView listView)
		{
			Copy(listView);
			Delete(listView);
		}
		#endregion 로그 창에 정보 추가 함수들 끝.
		#endregion
	}
}

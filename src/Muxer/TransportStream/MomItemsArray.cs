using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Muxer.TransportStream
{
	/// <summary>
	/// Описывает индексный массив структуры MomItem.
	/// Используется при открытии индексного файла.
	/// </summary>
	public class MomItemsArray
	{
		/// <summary>
		/// Имя индексного файла (используется для повторного открытия файла после его закрытия)
		/// </summary>
		private string _indxFileName = null;

		/// <summary>Открытый индексный файл.</summary>
		private FileStream _indxFile = null;

		/// <summary>Количество структур в индексном файле.</summary>
		private int _itemsCount;

		/// <summary>PTS первого элемента.</summary>
		private long _PTS0;

		/// <summary>Смещения PTS начал GOP относительно первого элемента.</summary>
		private long[] _GOPBlocks;

		/// <summary>Количество элементов в первой секунде.</summary>
		private int _deltaPTS;

		/// <summary>
		/// Открывает существующий индексный файл для чтения. В случае
		/// возникновения ошибки выдает исключение типа Muxer.Utils.Illegal_index_file_format
		/// или System.IO.FileNotFoundException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MomItemsArray( string fileName )
		{
			// The name is kept so the indexer can reopen the file after Close() has set the stream
			// to null.
			_indxFileName = fileName;
            _indxFile = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);

			// Читаем заголовок файла и проверяем его
			byte[] signature = new byte[7];
			// The header is a 7-byte signature, and every record after it is 25 bytes, so record i
			// starts at byte 7 + 25 * i.
			_indxFile.Read( signature, 0, 7 );
			string sig = new ASCIIEncoding().GetString( signature );
			if ( sig != "TelveVioIM" && sig != "TelveVioIT" && sig != "mom0200" )				
				throw new Utils.Illegal_index_file_format( String.Format("\"{0}\" is not an valid momfile.", fileName) );

            // Проверяем корректность файла (индексный файл состоит из 25-байтных структур)
            if ((_indxFile.Length - 7) % 25 != 0)
                throw new Utils.Illegal_index_file_format(String.Format("File length isnt` n * {1} + {0}.", _indxFile.Length, fileName));

			// Расчитываем количество структур и проверяем что их как минимум две.
			_itemsCount = (int)(( _indxFile.Length - 7 ) / 25);
			// Files with fewer than two records are rejected here, before any record is read.
			if ( _itemsCount < 2 )
				throw new Utils.Illegal_index_file_format( String.Format("At least two items are expected in the \"{0}\"", fileName));

			// This must run before ReadBlocks, because ReadBlocks subtracts _PTS0 from every PTS
			// it stores, so all GOP offsets are relative to record 0.
			_PTS0 = this[0].pts;

            // ReadBlocks opens and closes its own stream, so _indxFile stays open and positioned
            // after record 0 when the constructor returns.
            this._GOPBlocks = ReadBlocks(fileName);
		}


        /// <summary>
        /// Закрывает файл на чтение
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Close()
        {
            // A second call does nothing, and the indexer reopens the file on its next access.
            if (_indxFile != null)
            {
                _indxFile.Close();
                _indxFile = null;
            }
        }

		/// <summary>
		/// Возвращает элемент по порядковому индексу
		/// </summary>
		public MomItem this[int index]
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// The index is checked against the record count taken from the file length in the
				// constructor.
				if (index < 0 || index >= _itemsCount)
					throw new System.IndexOutOfRangeException();
                // The stream is reopened lazily after Close(), so reading records never requires
                // the caller to reopen the object.
                if (_indxFile == null)
                    _indxFile = new FileStream(_indxFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
				// Each access seeks first, so interleaved reads do not depend on the stream's
				// previous position.
				_indxFile.Seek(7 + 25 * index, SeekOrigin.Begin);
				return MomItem.Read(_indxFile);
			}
		}

		/// <summary>
		/// Возвращает количество структур в индексном массиве
		/// </summary>
		public int Length
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return _itemsCount;
			}
		}
		
		/// <summary>
		/// Считывает файл описателей и возвращает смещения PTS начал GOP (и последнего блока)
		/// относительно первого элемента. Попутно подсчитывает количество элементов в первой секунде.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private long[] ReadBlocks(string fileName)
		{
			// The array is sized for the worst case where every record is a GOP start or the last
			// line, and it is trimmed to k at the end.
			long[] result = new long[_itemsCount];
			int k = 0;

			// The count starts at 0 and grows by one for every record whose offset from record 0
			// is below 90000, which is one second at 90 kHz.
			_deltaPTS = 0;
			FileStream f = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
			f.Seek(7, SeekOrigin.Begin);
			// A 64 KB buffer lets the whole file be read sequentially with one pass of 25-byte
			// reads.
			BufferedStream bf = new BufferedStream(f, 65536);

            try
            {
                for (int i = 0; i < _itemsCount; i++)
                {
                    MomItem item = MomItem.Read(bf);
                    // При анализе файла описателей интересуемся только началами GOP
                    // и последним блоком. Величину _deltaPTS ищем по кадрам первой секунды.
                    if (item.IsGopStart || item.IsLastLine)
                    {
                        result[k] = item.pts - _PTS0;
                        // The binary searches below need non-decreasing offsets, so the first
                        // decrease ends reading.
                        if (k > 0 && result[k - 1] > result[k])
                        {
                            // При некорректном файле описателей обрываем чтение
                            if (k > 0)
                            {
                                Array.Resize<long>(ref result, k);
                                break;
                            }
                            else
                            {
                                Array.Resize<long>(ref result, 0);
                                break;
                            }
                        }
                        k++;
                    }

                    // This runs for every record, not only for GOP starts, so it counts frames in
                    // the first second.
                    if (item.pts - _PTS0 < 90000)
                        _deltaPTS++;
                }
            }
            catch (Exception ex)
            {
                // Read errors are shown to the user and swallowed, so the caller gets the offsets
                // collected up to that point.
                MessageBox.Show(ex.Message);
            }
			finally // закрываем файл при любой ошибке
			{
                bf.Close();
				f.Close();
            }

			// Only the k filled entries are kept, so the last entry is the offset of the last
			// block boundary read.
			Array.Resize<long>(ref result, k);
			return result;
		}

		/// <summary>
		/// Возвращает округленную расчетную длительность кадра в единицах 90 кГц
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int GetDeltaPTS()
		{
			// This is the frame length in 90 kHz units. For example, a _deltaPTS of 25 gives 90000
			// / 25 = 3600.
			return (int)Math.Round((double)90000 / (double)_deltaPTS);
		}

		/// <summary>
		/// Ищет блок, ближайший к заданному времени методом деления пополам (+ по количеству
		/// блоков) за логарифмическое время. Считаем, что PTS можно прировнять к времени плеера
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private int ReturnGOPNumberStartNearPTS(long PTS, int l, int r)
		{
			// Precondition: _GOPBlocks[l..r] is ascending. The result is always an index in [l,
			// r].
			if (l == r)
				return l;

			// Когда остаются два соседних блока, середина совпадает с левой границей,
			// поэтому выбираем ближайший из двух.
			if (r - l == 1)
			{
				long abs;
				// Сравниваем только модуль разницы времени
				abs = Math.Abs(_GOPBlocks[l] - PTS);
				if (Math.Abs(_GOPBlocks[r] - PTS) < abs)
					return r;
				else
					return l;
			}

			// When r - l >= 2, mid lies strictly between l and r, so each recursive call shrinks
			// the range and keeps the nearer neighbour inside it.
			int mid = ((r - l) / 2) + l;

			if (PTS == _GOPBlocks[mid])
				return mid;
			else if (PTS > _GOPBlocks[mid])
				// Вызываем функцию рекурсивно
				return ReturnGOPNumberStartNearPTS(PTS, mid, r);
			else
				// Вызываем функцию рекурсивно
				return ReturnGOPNumberStartNearPTS(PTS, l, mid);
		}


		/// <summary>
		/// Рассчитывает и возвращает номер GOP, которая ближе всего (в большую или меньшую сторону) к значению 
		/// параметра (параметр замещается ближайшим значением)
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int ReturnGOPNumberStartNearPTSFromZero(ref long PTS)
		{
			int index = 0;

			// Start boundaries use entries 0..Length-2, because the last entry marks the end of
			// the last block and never a start. Values outside that span are clamped.
			if (PTS <= _GOPBlocks[0])
            {
				PTS = _GOPBlocks[0];
                return 0;
            }

			if (PTS >= _GOPBlocks[_GOPBlocks.Length - 2])
			{
				PTS = _GOPBlocks[_GOPBlocks.Length - 2];
                return (_GOPBlocks.Length - 2);
			}

			// The PTS is replaced by the chosen boundary, so the caller always gets an exact GOP
			// start.
			index = ReturnGOPNumberStartNearPTS(PTS, 0, _GOPBlocks.Length - 2);
			PTS = _GOPBlocks[index];

            return index;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReturnGOPNumberStartNearTime(ref TimeSpan time)
        {
            // Ticks are 100 ns, so Ticks / 100 * 9 gives tenths of a 90 kHz unit. For example, 1 s
            // = 10,000,000 ticks gives 900,000, which is 90000 after dividing by 10.
            long p = time.Ticks / 100 * 9;

            long deltaLast = p % 10;
            long toDiv = p / 10;

            int deltaAdd; // С этой дельтой для закругления

            // The dropped tenth rounds half up. For example, 900,005 becomes 90001.
            if (deltaLast < 5)
                deltaAdd = 0;
            else
                deltaAdd = 1;

            long PTS = toDiv + deltaAdd;

            int res = ReturnGOPNumberStartNearPTSFromZero(ref PTS);

            // The snapped PTS is converted back to ticks. For example, 90000 * 1000 / 9 =
            // 10,000,000, which is 1 s.
            time = new TimeSpan(PTS * 1000 / 9);

            return res;
        }


		/// <summary>
		/// Рассчитывает и возвращает номер GOP, которая ближе всего (в большую или меньшую сторону) к значению 
		/// параметра (параметр замещается ближайшим значением)
		/// Если мы натыкаемся на один из крайних блоков (курсор с блоком), то возвращаем номер другого блока.
		/// (Так и делается при монтаже)
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int ReturnGOPNumberEndNearPTSFromZero(ref long PTS)
		{
			int index = 0;

			// End boundaries use entries 1..Length-1. The returned number is that of the block
			// ending at the chosen entry, which is the entry index minus one.
			if (PTS <= _GOPBlocks[1])
			{
				PTS = _GOPBlocks[1];
                return 0;
			}

			if (PTS >= _GOPBlocks[_GOPBlocks.Length - 1])
			{
				PTS = _GOPBlocks[_GOPBlocks.Length - 1];
                // Length - 2 is the number of the last block, whose end is the final entry.
                return _GOPBlocks.Length - 2;
			}

			index = ReturnGOPNumberStartNearPTS( PTS, 1, _GOPBlocks.Length - 1 );
			// The search returns the entry index of the end boundary, and the decrement turns it
			// into the block number. PTS is taken from the end boundary before the decrement.
			PTS = _GOPBlocks[index--];
            return index;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReturnGOPNumberEndNearTime(ref TimeSpan time)
        {
            // The conversion is the same as in ReturnGOPNumberStartNearTime: 100 ns ticks to
            // tenths of 90 kHz, rounded half up.
            long p = time.Ticks / 100 * 9;

            long deltaLast = p % 10;
            long toDiv = p / 10;

            int deltaAdd; // С этой дельтой для закругления

            if (deltaLast < 5)
                deltaAdd = 0;
            else
                deltaAdd = 1;

            long PTS = toDiv + deltaAdd;

            int res = ReturnGOPNumberEndNearPTSFromZero(ref PTS);
            
            time = new TimeSpan(PTS * 1000 / 9);

            return res;
        }
		
		/// <summary>
		/// Длительность в формате long*(90 kHz)
		/// </summary>
		public long DurationInPTS
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
                // The last entry is the offset of the last line, so the duration is measured from
                // record 0.
                return _GOPBlocks[_GOPBlocks.Length - 1];
			}
		}

		/// <summary>
		/// Длительность в формате timespan без округления
		/// </summary>
		public TimeSpan DurationInTime
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return new TimeSpan(this.DurationInPTS * 1000 / 9);
			}
		}

        /// <summary>
        /// Количество GOP.
        /// </summary>
		public int BlocksCount
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
                // There is one entry more than there are blocks, because the final entry only
                // closes the last block.
                return _GOPBlocks.Length - 1;
			}
		}

        /// <summary>
        /// Усекает список GOP до заданной длительности. Возвращает false,
        /// если она больше записанной
        /// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool SetDuration(long durationPTS)
		{
            if (_GOPBlocks == null)
                return false;
			if (durationPTS > this.DurationInPTS)
				return false;
			
			for (int i = 0; i < _GOPBlocks.Length - 1; i++)
			{
				// The first entry at or beyond durationPTS - 1 becomes the new final end boundary,
				// and the i + 1 entries up to it are kept.
				if (_GOPBlocks[i] >= durationPTS - 1)
				{
					Array.Resize<long>( ref _GOPBlocks, i + 1 );
					break;
				}
			}

			// The method returns true even when no entry reached the limit and nothing was
			// truncated.
			return true;
		}
	}
}

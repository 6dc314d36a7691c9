using System;
using System.Runtime.CompilerServices;

namespace BriveVel
{
	internal partial class Model
	{
		internal partial class BdcmfUhdcmfPromiser : Model.BdcmfCmfPromiser
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected BdcmfUhdcmfPromiser(string name, byte[] data, ulong value, bool flag) : base(name, data, value, flag)
			{
			}

			internal string Identifier { get; private set; }
		}

		internal partial class BdcmfBdcmfPromiser : Model.BdcmfCmfPromiser
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void SetUdDiscriminator(string code)
			{
				if (code.Length != 40)
				{
					throw new ArgumentException("バウチキャップのコードは40文字です");
				}
				byte[] array = this.GetData();
				int num = 0;
				for (int i = 0; i < array.Length; i++)
				{
					// The byte 47 is '/'. Any other byte resets the count, so only the first
					// unbroken run of 40 slashes is used.
					if (array[i] != 47)
					{
						num = 0;
					}
					else
					{
						num++;
						if (num >= 40)
						{
							for (int j = 0; j < 40; j++)
							{
								// The run ends at index i, so it starts at i + 1 - 40; a run
								// ending at 45 fills 6 to 45. Each character is cast to one byte,
								// so only the low byte is kept.
								array[i + 1 - 40 + j] = (byte)code[j];
							}
							this.SetShaCalculationLimit(Model.Hash1String(this.GetData()));
							return;
						}
					}
				}
				throw new ArgumentException("15文字のバウチキャップのコードが配置されるフィールドが見つかりません");
			}
		}
	}
}

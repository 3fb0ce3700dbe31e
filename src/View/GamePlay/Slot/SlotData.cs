/*
 * Keeps shared slot-game data as static members. These are a table from line keys to three-byte
 * arrays, enums for the slot, game, auto and win states, the current values of those states, the
 * blind choices, and the trial data. DataTrial packages one trial result, turning parallel arrays
 * of win amounts and line indices into WinLine objects.
 */
using UnityEngine;
using System.Collections.Generic;

namespace View.GamePlay.Slot
{
	public class SlotData
	{
		/// <summary>
		/// Keys run from 1 to 27, each mapped to a three-byte array. Because the dictionary is
		/// public and static, it and its arrays are shared by every reader in the application.
		/// </summary>
		public static Dictionary<byte, byte[]> Lines = new Dictionary<byte, byte[]>()
		{
			{1,new byte[]{0,0,0} },
			{2,new byte[]{0,0,1} },
			{3,new byte[]{0,0,2} },
			{4,new byte[]{0,1,0} },
			{5,new byte[]{0,1,1} },
			{6,new byte[]{0,1,2} },
			{7,new byte[]{0,2,0} },
			{8,new byte[]{0,2,1} },
			{9,new byte[]{0,2,2} },
			{10,new byte[]{1,0,0} },
			{11,new byte[]{1,0,1} },
			{12,new byte[]{1,0,2} },
			{13,new byte[]{1,1,0} },
			{14,new byte[]{1,1,1} },
			{15,new byte[]{1,1,2} },
			{16,new byte[]{1,2,0} },
			{17,new byte[]{1,2,1} },
			{18,new byte[]{1,2,2} },
			{19,new byte[]{2,0,0} },
			{20,new byte[]{2,0,1} },
			{21,new byte[]{2,0,2} },
			{22,new byte[]{2,1,0} },
			{23,new byte[]{2,1,1} },
			{24,new byte[]{2,1,2} },
			{25,new byte[]{2,2,0} },
			{26,new byte[]{2,2,1} },
			{27,new byte[]{2,2,2} },
		};

        public enum STATE_SLOT
        {
            NONE = 0,
            SPIN = 1,
            RESPONSE = 2,
            RESULT = 3,
            DETAIL = 4,
            AUTO = 5
        }

        /// <summary>
        /// Backed by byte. Members without explicit values continue from NORMAL, so BIGWIN is 1,
        /// MEGAWIN 2 and NOHU 3.
        /// </summary>
        public enum WIN_TYPE : byte
        {
			
            NORMAL = 0,
            BIGWIN,
            MEGAWIN,
            NOHU
        }
        
        public enum STATE_GAME
        {
            NORMAL = 0,
			TRIAL = 1
        }


        public enum SATE_AUTO
        {
            NONE = 0,
            AUTO = 1
        }

		/// <summary>
		/// These static fields hold one current state for the whole application, not one per
		/// instance. They start as NORMAL, NONE and NONE, with speed-up off.
		/// </summary>
		public static STATE_GAME state_game = STATE_GAME.NORMAL;
        public static SATE_AUTO state_auto = SATE_AUTO.NONE;
        public static STATE_SLOT state_slot = STATE_SLOT.NONE;
        public static bool isSpeedUp = false;
        public static int[] _BlindsGame = new int[]{100,500,1000,10000};

		/// <summary>
		/// Starts at 100, which is the first entry of _BlindsGame.
		/// </summary>
		public static int BLIND = 100;

		public static DataTrial[] dataTrials;
    }
	public class DataTrial {
		
		public byte wintype;
		public long totalmoney;
		public GameProtocol.SLT.WinLine [] winLine;
		public byte[][] result3x3;
		public byte[][] result2x3;
		/// <summary>
		/// Builds one WinLine per entry of wline, using wline[i] as WinCash and line[i] as Index.
		/// For example, wline {500, 200} with line {4, 9} gives Index 4 with 500 and Index 9 with
		/// 200. line must be at least as long as wline, or the loop throws
		/// IndexOutOfRangeException; extra entries in line are ignored. The two result arrays are
		/// stored by reference, not copied.
		/// </summary>
		public DataTrial(byte wtype, long total, long[] wline, byte [] line, byte [][]rs3x3,byte [][]rs2x3){

			wintype = wtype;
			totalmoney = total;
			winLine = new GameProtocol.SLT.WinLine[wline.Length];
			for(int i=0;i<wline.Length;i++){
				GameProtocol.SLT.WinLine winItem = new GameProtocol.SLT.WinLine();
				winItem.Index = line [i];
				winItem.WinCash = wline [i];
				winLine [i] = winItem;
			}
			result3x3 = rs3x3;
			result2x3 = rs2x3;
		}
	}
}

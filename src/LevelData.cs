/*
 * Loads a stage's text file from Resources and parses it into static level state: map height, move
 * limit, which of four skills are on and their gauges, the two starting bubbles, and a grid of
 * cell codes. Each grid row is stored 11 columns wide. LoadLevel picks the file and
 * ProcessLevelDataFromString fills the fields. Init then gives a default gauge to each enabled
 * skill whose gauge is zero, so it only sees values from a level that has already been parsed.
 */
using UnityEngine;

public partial class LevelData
{
	/// <summary>
	/// The grid width is fixed, so a cell sits at index row * 11 + col.
	/// </summary>
	private static int   nMaxCol        = 11;
	private static int []BubbleLevelMapData;

	private static int nLimitCount; 

	private static int nMaxRow;

	/// <summary>
	/// Both arrays are indexed by SkillManager.SkillColor cast to int. A value outside 0 to 3
	/// throws.
	/// </summary>
	private static bool[] bSkill = new bool[4];
	private static int[] nSkillGage = new int[4];

	/// <summary>
	/// These stay -1 until a STARTER line is parsed. Because they are static, a file without that
	/// line keeps the previous level's values.
	/// </summary>
	private static int nBubbleFirst = -1;
	private static int nBubbleSecond = -1;

	public static int [] GetMapData() { return BubbleLevelMapData; }

	public static int GetLimitCount()  { return nLimitCount; }

	public static int GetStarScore(int _nStar) { return SOLVITIX.Stage.GetStageStarScore(GlobalData.nCurrentLevel, _nStar); }

	public static int GetMaxRow() { return nMaxRow; }
	public static int GetMaxCol() { return nMaxCol; }

	public static bool GetSkill(SkillManager.SkillColor _SkillColor) { return bSkill[(int)_SkillColor]; }
	public static bool GetSkill(int _nSkillColor) { return GetSkill((SkillManager.SkillColor)_nSkillColor); }

	public static int GetSkillGage(SkillManager.SkillColor _SkillColor) { return nSkillGage[(int)_SkillColor]; }
	public static int GetSkillGage(int _nSkillColor) { return GetSkillGage((SkillManager.SkillColor)_nSkillColor); }

	public static int GetBubbleFirst() { return nBubbleFirst; }
	public static int GetBubbleSecond() { return nBubbleSecond; }




	// 스킬 게이지 초기화
	public static void Init()
	{
		// 비어있을 경우에만 스킬 게이지 초기화 항목으로 초기화
		for(int i=0; i<4; i++)
		{
			// Only enabled skills with a zero gauge get the default; a nonzero GAGE value from the
			// file is kept.
			if( bSkill[i] == true && nSkillGage[i] == 0 )
			{
				nSkillGage[i] = (int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.SKILL_GAUGE_NUM);
			}
		}
	}

	public static bool LoadLevel(int _nLoadLevel, bool _bTestMode = false)
	{
		TextAsset MapDataAsset;

		if( _bTestMode)
		{
			// 레벨 테스트 모드는 구버전이므로 10000 번대를 사용한다
			MapDataAsset = Resources.Load("Parameters/Level/"+(_nLoadLevel+10000)) as TextAsset;
		}
		else
		{
			// 정상 레벨이면 레벨 번호를 변환한 값으로 읽기
			MapDataAsset = Resources.Load("Parameters/Level/"+SOLVITIX.Stage.GetStageIndex(_nLoadLevel)) as TextAsset;
		}

		// A missing resource returns false and leaves the previous level's static data unchanged.
		if (MapDataAsset == null)
		{
			return false;
		}

		ProcessLevelDataFromString(MapDataAsset.text);
		return true;
	}

	public static void ProcessLevelDataFromString(string _strMapData)
	{
		// Blank lines are dropped. Each remaining line is matched by its keyword prefix, and any
		// other line is read as a grid row.
		string [] strTokens = _strMapData.Split (new string[] {"\n"}, System.StringSplitOptions.RemoveEmptyEntries);
		int nRowIndex_ = 0;

		for (int k = 0; k < strTokens.Length; k++)
		{
			if (strTokens [k].StartsWith ("BG "))
			{
				continue;
			}
			else if (strTokens [k].StartsWith ("BGM "))
			{
				continue;
			}
			else if (strTokens [k].StartsWith ("SIZE "))
			{
				string strMaxRow = strTokens[k].Replace("SIZE ", string.Empty).Trim();
				nMaxRow = int.Parse(strMaxRow);
				// The grid array is allocated here, so the SIZE line has to come before any grid
				// rows.
				BubbleLevelMapData = new int [nMaxCol * nMaxRow];

				continue;
			}
			else if (strTokens [k].StartsWith ("COUNT "))
			{
				string strLimitCount = strTokens[k].Replace("COUNT ", string.Empty).Trim();
				nLimitCount = int.Parse(strLimitCount);

				continue;
			}
			else if (strTokens [k].StartsWith ("REWARD "))
			{
				continue;
			}
			else if (strTokens [k].StartsWith ("STARS "))
			{
				continue;
			}
			// 스킬 정보를 가져오기 
			else if (strTokens [k].StartsWith ("SKILLS "))
			{
				string strBSkill = strTokens[k].Replace("SKILLS ", string.Empty).Trim();
				string []arrBool = strBSkill.Split(new string[] {"/"}, System.StringSplitOptions.RemoveEmptyEntries);
				
				// Exactly four values separated by "/" are read. "1/0/1/0" enables skills 0 and 2,
				// and fewer values throw.
				for (int i = 0; i<4; ++i)
				{
					if( int.Parse(arrBool[i]) == 1 ) bSkill[i] = true;
					else bSkill[i] = false;
				}
			}
			else if (strTokens [k].StartsWith ("GAGE "))
			{
				string strSkillGage= strTokens[k].Replace("GAGE ", string.Empty).Trim();
				string []arrGage = strSkillGage.Split(new string[] {"/"}, System.StringSplitOptions.RemoveEmptyEntries);
				
				for (int i = 0; i<4; ++i)
				{
					nSkillGage[i] = int.Parse(arrGage[i]);
				}
			}
			else if (strTokens [k].StartsWith ("STARTER "))
			{
				string strBubbleStarter = strTokens[k].Replace("STARTER ", string.Empty).Trim();
				string []arrStarter = strBubbleStarter.Split(new string[] {"/"}, System.StringSplitOptions.RemoveEmptyEntries);
				
				// "STARTER 2/5" sets the first bubble to 2 and the second to 5.
				nBubbleFirst = int.Parse(arrStarter[0]);
				nBubbleSecond = int.Parse(arrStarter[1]);

				continue;
			}


			else
			{
				string [] strBubbleInfo = strTokens [k].Split (new string[] {" "}, System.StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < strBubbleInfo.Length; ++i)
				{
					// Row numbers come from the order of grid lines, not their position in the
					// file. The third grid line, fourth value, goes to index 2 * 11 + 3 = 25.
					BubbleLevelMapData[(nRowIndex_ * nMaxCol) + i] = int.Parse (strBubbleInfo[i]);
				}
				++nRowIndex_;
				continue;
			}
		}
	}
}

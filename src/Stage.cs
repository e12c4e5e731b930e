/// <summary>
/// Every stage, contiguous from 0: each chapter holds stages 1 to 9, the boss (10) and three tuff
/// stages (11 to 13). StageData and DebugButton cast indexes to it.
/// </summary>
public enum Stage {
	ID_Debug,
	ID_01_01, ID_01_02, ID_01_03, ID_01_04, ID_01_05, ID_01_06, ID_01_07, ID_01_08, ID_01_09, ID_01_10, ID_01_11, ID_01_12, ID_01_13,
	ID_02_01, ID_02_02, ID_02_03, ID_02_04, ID_02_05, ID_02_06, ID_02_07, ID_02_08, ID_02_09, ID_02_10, ID_02_11, ID_02_12, ID_02_13,
	ID_03_01, ID_03_02, ID_03_03, ID_03_04, ID_03_05, ID_03_06, ID_03_07, ID_03_08, ID_03_09, ID_03_10, ID_03_11, ID_03_12, ID_03_13,
	ID_04_01, ID_04_02, ID_04_03, ID_04_04, ID_04_05, ID_04_06, ID_04_07, ID_04_08, ID_04_09, ID_04_10, ID_04_11, ID_04_12, ID_04_13,
}

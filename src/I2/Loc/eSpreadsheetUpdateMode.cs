/*
 * Four spreadsheet update modes, with None as zero and the default.
 */
namespace I2.Loc
{
	public enum eSpreadsheetUpdateMode { None, Replace, Merge, AddNewTerms };
}

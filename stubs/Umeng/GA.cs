// Stands in for the Umeng SDK's GA class (game analytics: levels, payments, virtual currency):
// nothing is sent; each call is logged and kept in Analytics.calls like the Analytics calls.
namespace Umeng
{
	public class GA : Analytics
	{
		public enum Gender { Unknown, Male, Female }

		public enum PaySource { 电信 }

		public enum BonusSource { 玩家赠送, Source2, Source3, Source4, Source5, Source6, Source7, Source9, Source10 }

		public static void StartLevel(string level) { Record("GA.StartLevel", level); }
		public static void FinishLevel(string level) { Record("GA.FinishLevel", level); }
		public static void FailLevel(string level) { Record("GA.FailLevel", level); }
		public static void SetUserLevel(int level) { Record("GA.SetUserLevel", level); }
		public static void ProfileSignIn(string userId) { Record("GA.ProfileSignIn", userId); }

		public static void Pay(double cash, PaySource source, double coin) { Record("GA.Pay", cash, source, coin); }
		public static void Pay(double cash, PaySource source, string item, int amount, double price) { Record("GA.Pay", cash, source, item, amount, price); }
		public static void Buy(string item, int amount, double price) { Record("GA.Buy", item, amount, price); }
		public static void Use(string item, int amount, double price) { Record("GA.Use", item, amount, price); }
		public static void Bonus(double coin, BonusSource source) { Record("GA.Bonus", coin, source); }
		public static void Bonus(string item, int amount, double price, BonusSource source) { Record("GA.Bonus", item, amount, price, source); }
	}
}

/*
 * Searches a password table loaded through loadT, whose data array has one row per password and
 * columns named by Para. checkPass returns a Result for the first row whose PASSWORD column, or
 * PASSWORDEN when english is true, equals the input exactly, case and spaces included; with no
 * match ok stays false and id stays 0. getPassID runs the same scan and returns only the ID, 0 for
 * none.
 */
using UnityEngine;

public class PasswordShopDLab : MyDataLib {
	
	public class Result{
		public int id = 0;
		public bool ok = false;
		public int itemID = 0;
		public string itemName = string.Empty;
		public string itemNameEn = string.Empty;
		
	}
	
	public enum Para{
		ID = 0,
		PASSWORD = 1,
		PASSWORDEN =2,
		RARE = 3,
		MEMO = 4,
		MEMO2 = 5,
		ITEMNAME = 6,
		ITEMNAMEEN = 7,
		ITEMID = 8,
	};
	
	
	public PasswordShopDLab(string filename)
	{
		loadT(filename);
	}
	
	//暗号検索
	//もし一致する暗号があったならば、Resultクラスのokをtrueにして、
	//IDに暗号のID番号を格納して返す。
	public Result checkPass(string pass, bool english)
	{
		Result result = new Result();
		for (int i = 0; i < data.GetLength(0); i++) {
			string kakasu = data[i, (int)PasswordShopDLab.Para.PASSWORD];
			if (english) {
				kakasu = data[i, (int)PasswordShopDLab.Para.PASSWORDEN];
			}
			if (kakasu.Equals (pass)) {
				result.id = int.Parse(data[i, (int)PasswordShopDLab.Para.ID]);
				result.ok = true;
				result.itemName = data[i, (int)PasswordShopDLab.Para.ITEMNAME];
				result.itemNameEn = data[i, (int)PasswordShopDLab.Para.ITEMNAMEEN];
				result.itemID = int.Parse(data[i, (int)PasswordShopDLab.Para.ITEMID]);
				return result;
			}
		}
		
		return result;
	}
	
	public int getPassID(string pass, bool english)
	{
		for (int i = 0; i < data.GetLength(0); i++) {
			string kakasu = data[i, (int)PasswordShopDLab.Para.PASSWORD];
			if (english) {
				kakasu = data[i, (int)PasswordShopDLab.Para.PASSWORDEN];
			}
			if (kakasu.Equals (pass)) {
				return int.Parse(data[i, (int)PasswordShopDLab.Para.ID]);
			}
		}
		return 0;
	}
	

	
}

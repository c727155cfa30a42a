/*
 * On iPhone players, picks between instantiating the "Nend" resource and calling iPhone.Admob
 * using a run counter kept in the "ad" pref; Android only advances the counter, and editor runs do
 * nothing.
 */
using UnityEngine;

public class AdBanner
{

	public string admobUnitID_android = "YOUR_ADMOB_ANDROID_UNIT_ID";
	public string admobUnitID_iphone = "YOUR_ADMOB_IPHONE_UNIT_ID";
	
	public void setBanner()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor
		    || Application.platform == RuntimePlatform.OSXEditor) {
			return;
		}
    	
		MyWork work = new MyWork();
		int adnum = 0;
		// With no saved value 0 is stored, otherwise the previous value plus one, so when
		// japanese() is true the two choices alternate run by run.
		if (work.isSaveData ("ad")) {
			adnum = int.Parse (work.loadPref ("ad"));
			adnum++;
		}
		work.savePref ("ad",""+adnum);
		
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			if (work.japanese()) {
				if (adnum%2 == 0) {
					Object.Instantiate (work.loadR ("Nend"));
				} else {
					iPhone.Admob (admobUnitID_iphone);
				}
			} else {
				iPhone.Admob (admobUnitID_iphone);
			}
		}
	}
}

using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Tab-separated data table (Excel export) loaded from Resources into data[row, column].
/// get/getS look a row up by the int value of column 0, not by row index.
/// </summary>
public class MyDataLib {
	public string[,] data = new string[0, 0];

	// column 0 の id → 行
	private Dictionary<int, int> idRow = new Dictionary<int, int>();

	public MyDataLib() {
	}

	//------------------------
	// 読み込み
	//------------------------
	public void loadT(string resourcePath) {
		idRow.Clear();
		TextAsset ta = Resources.Load<TextAsset>(resourcePath);
		if (ta == null) {
			Debug.Log("MyDataLib: no table " + resourcePath);
			data = new string[0, 0];
			return;
		}
		string text = ta.text ?? string.Empty;
		// BOM
		if (text.Length > 0 && text[0] == '\uFEFF') {
			text = text.Substring(1);
		}

		// 空行は飛ばす
		List<string[]> rows = new List<string[]>();
		int maxCols = 0;
		foreach (string l in text.Split('\n')) {
			string line = l.Replace("\r", string.Empty);
			if (string.IsNullOrWhiteSpace(line)) {
				continue;
			}
			string[] cells = line.Split('\t');
			rows.Add(cells);
			if (cells.Length > maxCols) {
				maxCols = cells.Length;
			}
		}

		// 短い行の残りはnull
		data = new string[rows.Count, maxCols];
		for (int r = 0; r < rows.Count; r++) {
			string[] cells = rows[r];
			for (int c = 0; c < cells.Length; c++) {
				data[r, c] = cells[c];
			}
			int id;
			if (int.TryParse(cells[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id)
				&& !idRow.ContainsKey(id)) {
				idRow.Add(id, r);
			}
		}
	}

	//------------------------
	// 取得
	//------------------------
	// 空・null・無いidは0
	public int get(int id, int col) {
		string s = getS(id, col);
		if (s == null) {
			return 0;
		}
		s = s.Trim();
		if (s.Length == 0) {
			return 0;
		}
		return int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	// 無いidはnull
	public string getS(int id, int col) {
		int r;
		if (!idRow.TryGetValue(id, out r)) {
			return null;
		}
		if (col < 0 || col >= data.GetLength(1)) {
			return null;
		}
		return data[r, col];
	}
}

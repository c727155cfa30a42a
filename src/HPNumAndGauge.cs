/*
 * Shows an HP or SP value on a number display and a bar gauge. The gauge is this component's own,
 * else the number's. up() falls back to init until init has run once.
 */
using UnityEngine;

/// <summary>
/// HP or SP: number (MyUIImageNum) plus gauge. The gauge is this one's, else the number's own.
/// </summary>
public class HPNumAndGauge : MonoBehaviour {
	public MyUIImageNum num;
	public Gauge gauge;
	public int max;
	public int now;

	private bool initOK = false;

	public void init(int max, int now) {
		this.max = max;
		this.now = now;
		Gauge g = getGauge();
		if (g != null) {
			g.max = max;
		}
		// MyUIImageNumのStartより先に呼ばれる事があるのでinitから
		if (num != null) {
			num.init(num.numSpriteName, now, num.digit, num.zero, num.rightAlignment);
		}
		initOK = true;
		// The gauge's max is set before the value, so the ratio uses the new max: max 200 and now
		// 50 give a bar of 0.25.
		gaugeSet(g);
	}

	public void up(int now) {
		if (!initOK) {
			// Before init, up uses the stored max field; when that is 0, Gauge.setNum draws an
			// empty bar.
			init(max, now);
			return;
		}
		this.now = now;
		if (num != null) {
			num.setNum(now);
		}
		gaugeSet(getGauge());
	}

	private Gauge getGauge() {
		if (gauge != null) {
			return gauge;
		}
		if (num != null) {
			return num.gauge;
		}
		return null;
	}

	// 数字側が同じゲージを持っていれば、そちらで更新済み
	private void gaugeSet(Gauge g) {
		if (g == null) {
			return;
		}
		if (num != null && num.gauge == g) {
			return;
		}
		g.setNum(now < 0 ? 0 : now);
	}
}

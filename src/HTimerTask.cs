/*
 * Wraps System.Timers.Timer to run callbacks after a delay, or at a fixed tick until a total
 * duration is used up. HTimerTask is a lazily created singleton whose InTiming overloads only
 * build a tick-mode TaskTimer, so the caller must still call Start. Elapsed handlers run on a
 * thread-pool thread, not on Unity's main thread.
 */
using System;
using System.Timers;

public class HTimerTask
{
	private static HTimerTask instance;
	public HTimerTask() {
	
	}

	public static HTimerTask Instance{
		get{ 
			if (instance == null) {
				instance = new HTimerTask ();
			}
			return instance; 
		}
	}

	public TaskTimer InTiming(float milliscond,float tickSecond,Action<float> timerTick)
	{
		// TimeTickEvent calls timerTick without a null check, so a tick callback must be supplied;
		// only onEnd may be null.
		return new TaskTimer(milliscond,tickSecond,null,timerTick);
	}


	public TaskTimer InTiming(float milliscond,float tickSecond,Action<float> timerTick,Action onEnd)
	{
		return new TaskTimer(milliscond,tickSecond,onEnd,timerTick);
	}

}

public class TaskTimer:IDisposable {
	private Timer timer;
	private Action timerTask;
	private Action<float> timerTick;

	private bool isLoop;
	private float totalMillliscond;
	private float currentTotalMilliscond;
	private float tickSecond;
	public TaskTimer(float seconds,Action timerTask){
		// Timer intervals are in milliseconds, so 2.5 seconds becomes 2500.
		timer = new Timer(seconds * 1000);
		timer.Elapsed += new ElapsedEventHandler (TimeOutEvent);
		this.timerTask = timerTask;
		this.IsLoop = true;
	}	


	public TaskTimer(float milliscond,float tickSecond,Action timerTask,Action<float> timerTick){
		// The timer fires once per tick, and the total duration is counted down separately in
		// TimeTickEvent.
		timer = new Timer(tickSecond * 1000);
		timer.Elapsed += new ElapsedEventHandler (TimeTickEvent);
		this.timerTask = timerTask;
		this.timerTick = timerTick;
		this.totalMillliscond = milliscond;
		this.currentTotalMilliscond = this.totalMillliscond;
		this.tickSecond = tickSecond;
		this.IsLoop = true;
	}

	public bool IsLoop {
		get {
			return isLoop;
		}
		set {
			// AutoReset true makes the timer fire repeatedly until Dispose; false makes it fire
			// once.
			timer.AutoReset = value;
			isLoop = value;
		}
	}

	public void Dispose () {
		timer.Stop ();
		timer.Dispose ();
	}

	public void TimeOutEvent(object obj, ElapsedEventArgs eventArgs) {
		// Used only by the delay constructor: the task runs and the timer is then disposed, so it
		// fires once even though IsLoop is true.
		timerTask ();
		Dispose ();
	}

	public void TimeTickEvent(object obj,ElapsedEventArgs eventArgs) {
		// Worked example: total 3000 ms with a 1 s tick reports elapsed 1, 2 and 3 seconds, then
		// the remaining time reaches 0, so onEnd runs and the timer is disposed.
		this.currentTotalMilliscond -= tickSecond * 1000;
		timerTick ((totalMillliscond - currentTotalMilliscond) /1000);
		if (currentTotalMilliscond <= 0) {
			if (timerTask != null) {
				timerTask ();	
			}
			Dispose ();
		}
	}

	public void Start () {
		this.timer.Start ();
	}

}

// Stand-in for Google Analytics V3's hit builders: they keep what the code sets for the logged hit.
public class EventHitBuilder
{
	public string Category { get; private set; }
	public string Action { get; private set; }
	public string Label { get; private set; }
	public long Value { get; private set; }

	public EventHitBuilder SetEventCategory(string category) { Category = category; return this; }
	public EventHitBuilder SetEventAction(string action) { Action = action; return this; }
	public EventHitBuilder SetEventLabel(string label) { Label = label; return this; }
	public EventHitBuilder SetEventValue(long value) { Value = value; return this; }
}

public class TimingHitBuilder
{
	public string Category { get; private set; }
	public long Interval { get; private set; }
	public string Name { get; private set; }
	public string Label { get; private set; }

	public TimingHitBuilder SetTimingCategory(string category) { Category = category; return this; }
	public TimingHitBuilder SetTimingInterval(long milliseconds) { Interval = milliseconds; return this; }
	public TimingHitBuilder SetTimingName(string name) { Name = name; return this; }
	public TimingHitBuilder SetTimingLabel(string label) { Label = label; return this; }
}

public class ExceptionHitBuilder
{
	public string Description { get; private set; }
	public bool Fatal { get; private set; }

	public ExceptionHitBuilder SetExceptionDescription(string description) { Description = description; return this; }
	public ExceptionHitBuilder SetFatal(bool fatal) { Fatal = fatal; return this; }
}

/*
 * Holds one rebindable Rewired action: its ID, category, axis range and pole.
 */
using Rewired;

public class RebindButton {
    public string ID;
    public string CategoryType;
    public int ActionID;
    public AxisRange ARange;
    public Pole AContribution;
}

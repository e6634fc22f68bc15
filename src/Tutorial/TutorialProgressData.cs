/*
 * Records completed tutorial steps as bits of one int, one bit per step value, and signals each
 * completion.
 */
using System;

namespace Tutorial
{
	public class TutorialProgressData
	{
    public event Action CompletedStep;

		public int ProgressMask;

    public void CompleteStep(TutorialStep stepIndexID)
    {
      // For example, step 3 sets bit 1 << 3 = 8, so a mask of 0 becomes 8. The event is raised
      // even when the bit was already set.
      ProgressMask |= (1 << (int)stepIndexID);
      if(CompletedStep != null)
      {
        CompletedStep();
      }
    }

    public void SetStepIndexIncomplete(TutorialStep stepIndexID)
    {
      if(IsStepComplete(stepIndexID))
      {
        // Subtracting only after the check makes this equal to clearing the bit.
        ProgressMask -= (1 << (int)stepIndexID);
      }
    }

    public bool IsStepComplete(TutorialStep stepIndexID)
    {
      // With a mask of 8 and step 3: (8 >> 3) & 1 = 1, so the step counts as complete.
      return ((ProgressMask >> (int)stepIndexID) & 1) == 1;
    }
  }
}

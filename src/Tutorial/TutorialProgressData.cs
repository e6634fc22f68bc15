using System;

namespace Tutorial
{
	public class TutorialProgressData
	{
    public event Action CompletedStep;

		public int ProgressMask;

    public void CompleteStep(TutorialStep stepIndexID)
    {
      ProgressMask |= (1 << ( (int)stepIndexID & 0x1f ));
      if(CompletedStep != null)
      {
        CompletedStep();
      }
    }

    public void SetStepIndexIncomplete(TutorialStep stepIndexID)
    {
      if(IsStepComplete(stepIndexID))
      {
        ProgressMask -= (1 << ( (int)stepIndexID & 0x1f ));
      }
    }

    public bool IsStepComplete(TutorialStep stepIndexID)
    {
      return ((ProgressMask >> (int)stepIndexID) & 1) == 1;
    }
  }
}

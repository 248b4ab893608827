/*
 * Declares the step and jump events that control sources raise.
 */
using System;

public interface IControls
{
    event Action StepRecognized;
    event Action JumpRecognized;
}

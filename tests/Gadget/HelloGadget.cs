/*
 * Supplies two gadgets for the viewer tests: one creates a label named HelloView, and the other
 * throws when created.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace SampleGadget
{
    public class HelloGadget : NUIGadget
    {
        protected override View OnCreate() => new TextLabel("Hello gadget") { Name = "HelloView" };
    }

    public class BrokenGadget : NUIGadget
    {
        protected override View OnCreate() => throw new InvalidOperationException("cannot draw");
    }
}

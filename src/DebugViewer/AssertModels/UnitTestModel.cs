/*
 * Tracks unit-test results while the target runs, built from the ASSERT and UNITTEST entries of a
 * debug assert collection. Reaching a UnitTest makes it the current test, and reaching an Assert
 * copies its value into that test's Value. As a result, a test reports the last assert value seen
 * after it was entered. Every change of current test is queued under a lock and handed out in
 * batches by UnitTestResultChanges.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using com.solvaria.interfaces;
using DebugViewer;

namespace DebugViewer.AssertModels
{
    public class UnitTestModel : AssertModel
	{
		private IList<IDebugAssert> unitTestNames;

		Collection unitTestAssertTrue;

		Collection unitTestAssertFalse;

		private List<IDebugAssert> unitAll;

		private IDebugAssert currentUnitTest_;
		
		private IList<IDebugAssert> changedList;

		public UnitTestModel(Collection asserts)
		{
			changedList = new List<IDebugAssert>();
            unitTestNames = new List<IDebugAssert>();
			unitTestAssertTrue = new Collection();
			unitTestAssertFalse = new Collection();
			unitAll = new List<IDebugAssert>();

			if (asserts != null)
			{
				// Entries keep their input order in unitAll; names other than ASSERT and UNITTEST
				// are skipped.
				foreach (IDebugAssert debugAssert in asserts)
				{
					IDebugAssert assert_ = null;
					switch (debugAssert.name())
					{
						case "ASSERT":
							assert_ = new Assert(this, debugAssert.address(), debugAssert.Value);
							break;
						case "UNITTEST":
							assert_ = new UnitTest(this, debugAssert.address(), debugAssert.Value);
							unitTestNames.Add(assert_);
							break;
						default:
							break;
					}
					if (assert_ != null)
					{
						unitAll.Add(assert_);
					}
				}
			}
		}



		public IDebugAssert CurrentUnitTest
		{
			get
			{
				return currentUnitTest_;
			}
			set
			{
				// Every assignment is queued, including repeats of the same test and null, so a
				// reader sees each entry and not just the latest.
				currentUnitTest_ = value;
				lock (unitAll)
				{
					changedList.Add(value);
				}
            }
		}
		
		public IList<IDebugAssert> UnitTestResultChanges
		{
			get
			{
				IList<IDebugAssert> list;
				// See Spec 17.17.1
				lock (unitAll)
				{
					// Hands the queued changes to the caller and swaps in an empty list under the
					// same lock as the setter, so each change is returned exactly once.
					list = (List<IDebugAssert>)changedList;
					changedList = new List<IDebugAssert>();
				}
                return list;
			}
		}

		public IList<IDebugAssert> UnitTests
		{
			get
			{
				return unitTestNames;
			}
		}

		public Object TestCount
		{
			get
			{
				return unitTestNames.Count;
			}
		}

		public List<IDebugAssert> getAsserts()
		{
			return unitAll;
		}
		public class UnitTest : IDebugAssert
		{
			private int pc_;
			private IDebugAssert child;
			private String name_;
			private string value_;
			private UnitTestModel parent_;

			public UnitTest(UnitTestModel parent, int pc, String name)
			{
				parent_ = parent;
				pc_ = pc;
				name_ = name;
				// A test reads "false" until an Assert sets its value.
				value_ = "false";
			}

			public void clear()
			{
				if (child != null)
					child.clear();
				child = null;
			}

			public int address()
			{
				return pc_;
			}

			public bool assert_(IDebugee debugee)
			{
				// Recording itself as current test also queues it as a change; a child equal to
				// this test is not run, which keeps it from calling back into itself.
				parent_.CurrentUnitTest = this;
				if (child != null && child != this)
				{
					return child.assert_(debugee);
				}
				return false;
			}

			public String name()
			{
				return name_;
			}

			public void addChild(IDebugAssert child)
			{
				if (this.child == null)
				{
					this.child = child;
				}
				else
				{
					this.child.addChild(child);
				}
			}

			public string Value
			{
				get
				{
					return value_;
				}
				set
				{
					value_ = value;
				}
			}
		}

		private class Assert : IDebugAssert
		{
			private int pc_;
			private IDebugAssert child;
			private string value_;
			private UnitTestModel parent_;

			public Assert(UnitTestModel parent, int pc, String value)
			{
				parent_ = parent;
				pc_ = pc;
				value_ = value;
			}

			public int address()
			{
				return pc_;
			}

			public bool assert_(IDebugee debugee)
			{
				// If no test has been entered yet, the assert's value is dropped, but its children
				// still run.
				if (parent_.CurrentUnitTest != null)
				{
					parent_.CurrentUnitTest.Value = value_;
				}
				if (child != null)
				{
					return child.assert_(debugee);
				}
				return false;
			}

			public void clear()
			{
				if (child != null)
					child.clear();
				child = null;
			}

			public String name()
			{
				// always an empty name
				return "";
			}

			/// <summary>
			/// Appends at the tail like the other link types, so chained checks run in insertion
			/// order.
			/// </summary>
			public void addChild(IDebugAssert child)
			{
				if (this.child == null)
				{
					this.child = child;
				}
				else
				{
					this.child.addChild(child);
				}
			}

			public string Value
			{
				get
				{
					return value_;
				}
				set
				{
					value_ = value;
				}
			}
		}
	}
}

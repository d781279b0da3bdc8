using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace VelneNo.Syntax.Parsers
{
	/// <summary>
	/// Evaluates preprocessor condition trees. Every operator helper returns null when its operands
	/// do not fit, and the null spreads upward, so an ill-typed or unknown expression ends up as
	/// false in EvaluateExpression(ISyntaxNode).
	/// </summary>
	[ComVisible(true)]
	public class NetEvaluator : IExpressionEvaluator
	{
		/// <summary>
		/// Returns True if obj is of type bool.
		/// </summary>
		/// <param name="obj">Object to check.</param>
		/// <returns>
		/// True if obj is of type bool, false otherwise
		/// </returns>
		private bool IsBool(object obj)
		{
			// Compares the exact runtime type, so a boxed value of another type never passes as
			// bool.
			return obj != null && obj.GetType() == typeof(bool);
		}

		/// <summary>
		/// Returns True if obj is of type int.
		/// </summary>
		/// <param name="obj">Object to check.</param>
		/// <returns>
		/// True if obj is of type int, false otherwise
		/// </returns>
		private bool IsInteger(object obj)
		{
			return obj != null && obj.GetType() == typeof(int);
		}

		/// <summary>
		/// Returns True if obj is of type string.
		/// </summary>
		/// <param name="obj">Object to check.</param>
		/// <returns>
		/// True if obj is of type string, false otherwise
		/// </returns>
		private bool IsString(object obj)
		{
			return obj != null && obj.GetType() == typeof(string);
		}

		/// <summary>
		/// Returns True if obj is of type int or double.
		/// </summary>
		/// <param name="obj">Object to check.</param>
		/// <returns>
		/// True if obj is of type int or double, false otherwise
		/// </returns>
		private bool IsNumeric(object obj)
		{
			// Only boxed int and double count as numeric; long, float or decimal values give null
			// in every arithmetic and comparison helper.
			return this.IsInteger(obj) || (obj != null && obj.GetType() == typeof(double));
		}

	/// <summary>
	/// Evaluates ||.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of ||.
	/// </returns>
	private object EvaluateLogicalOr(object obj1, object obj2) {
		// Both operands are always evaluated before this is called, so there is no short-circuit;
		// an invalid right side gives null even when the left side is true.
		if (this.IsBool(obj1) && this.IsBool(obj2)) {
			return (bool)obj1 || (bool)obj2;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates &&.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of &&.
	/// </returns>
	private object EvaluateLogicalAnd(object obj1, object obj2) {
		if (this.IsBool(obj1) && this.IsBool(obj2)) {
			return (bool)obj1 && (bool)obj2;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates ==.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of ==.
	/// </returns>
	private object EvaluateEqual(object obj1, object obj2) {
		if (this.IsBool(obj1) && this.IsBool(obj2)) {
			return (bool)obj1 == (bool)obj2;
		} else if (this.IsNumeric(obj1) && this.IsNumeric(obj2)) {
			// Mixed int and double operands are compared as doubles, so 1 == 1.0 is true.
			return Convert.ToDouble(obj1) == Convert.ToDouble(obj2);
		} else if (this.IsString(obj1) && this.IsString(obj2)) {
			// Uses ordinal, case-sensitive string equality.
			return (string)obj1 == (string)obj2;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates !=.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of !=.
	/// </returns>
	private object EvaluateNotEqual(object obj1, object obj2) {
		if (this.IsBool(obj1) && this.IsBool(obj2)) {
			return (bool)obj1 != (bool)obj2;
		} else if (this.IsNumeric(obj1) && this.IsNumeric(obj2)) {
			return Convert.ToDouble(obj1) != Convert.ToDouble(obj2);
		} else if (this.IsString(obj1) && this.IsString(obj2)) {
			return (string)obj1 != (string)obj2;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates <.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of <.
	/// </returns>
	private object EvaluateLess(object obj1, object obj2) {
		if (this.IsNumeric(obj1) && this.IsNumeric(obj2)) {
			return Convert.ToDouble(obj1) < Convert.ToDouble(obj2);
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates >.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of >.
	/// </returns>
	private object EvaluateMore(object obj1, object obj2) {
		if (this.IsNumeric(obj1) && this.IsNumeric(obj2)) {
			return Convert.ToDouble(obj1) > Convert.ToDouble(obj2);
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates <=.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of <=.
	/// </returns>
	private object EvaluateLessOrEqual(object obj1, object obj2) {
		if (this.IsNumeric(obj1) && this.IsNumeric(obj2)) {
			return Convert.ToDouble(obj1) <= Convert.ToDouble(obj2);
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates >=.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of >=.
	/// </returns>
	private object EvaluateMoreOrEqual(object obj1, object obj2) {
		if (this.IsNumeric(obj1) && this.IsNumeric(obj2)) {
			return Convert.ToDouble(obj1) >= Convert.ToDouble(obj2);
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates |.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of |.
	/// </returns>
	private object EvaluateOr(object obj1, object obj2) {
		if (this.IsBool(obj1) && this.IsBool(obj2)) {
			return (bool)obj1 | (bool)obj2;
		} else if (this.IsInteger(obj1) && this.IsInteger(obj2)) {
			// Integer operands give a bitwise result as an int, not a bool, so "1 | 2" gives 3,
			// which is not a true condition by itself.
			return (int)obj1 | (int)obj2;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates &.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of &.
	/// </returns>
	private object EvaluateAnd(object obj1, object obj2) {
		if (this.IsBool(obj1) && this.IsBool(obj2)) {
			return (bool)obj1 & (bool)obj2;
		} else if (this.IsInteger(obj1) && this.IsInteger(obj2)) {
			return (int)obj1 & (int)obj2;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates ^.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of ^.
	/// </returns>
	private object EvaluateXor(object obj1, object obj2) {
		if (this.IsBool(obj1) && this.IsBool(obj2)) {
			return (bool)obj1 ^ (bool)obj2;
		} else if (this.IsInteger(obj1) && this.IsInteger(obj2)) {
			return (int)obj1 ^ (int)obj2;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates <<.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of <<.
	/// </returns>
	private object EvaluateShiftLeft(object obj1, object obj2) {
		if (this.IsInteger(obj1) && this.IsInteger(obj2)) {
			// C# masks the shift count to its low five bits, so 1 << 33 gives 2, not 0.
			return (int)obj1 << (int)obj2;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates >>.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of >>.
	/// </returns>
	private object EvaluateShiftRight(object obj1, object obj2) {
		if (this.IsInteger(obj1) && this.IsInteger(obj2)) {
			return (int)obj1 >> (int)obj2;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates +.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of +.
	/// </returns>
	private object EvaluatePlus(object obj1, object obj2) {
		// The int branch has to come before the numeric branch so that int plus int stays an int;
		// int arithmetic is unchecked, so int.MaxValue + 1 wraps to int.MinValue.
		if (this.IsInteger(obj1) && this.IsInteger(obj2)) {
			return (int)obj1 + (int)obj2;
		} else if (this.IsNumeric(obj1) && this.IsNumeric(obj2)) {
			// Reached only when at least one operand is a double, so 1 + 2.5 gives the double 3.5.
			return Convert.ToDouble(obj1) + Convert.ToDouble(obj2);
		} else if (this.IsString(obj1) && this.IsString(obj2)) {
			return (string)obj1 + (string)obj2;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates -.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of -.
	/// </returns>
	private object EvaluateMinus(object obj1, object obj2) {
		if (this.IsInteger(obj1) && this.IsInteger(obj2)) {
			return (int)obj1 - (int)obj2;
		} else if (this.IsNumeric(obj1) && this.IsNumeric(obj2)) {
			return Convert.ToDouble(obj1) - Convert.ToDouble(obj2);
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates *.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of *.
	/// </returns>
	private object EvaluateMul(object obj1, object obj2) {
		if (this.IsInteger(obj1) && this.IsInteger(obj2)) {
			return (int)obj1 * (int)obj2;
		} else if (this.IsNumeric(obj1) && this.IsNumeric(obj2)) {
			return Convert.ToDouble(obj1) * Convert.ToDouble(obj2);
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates /.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of /.
	/// </returns>
	private object EvaluateDiv(object obj1, object obj2) {
		// Integer division truncates toward zero, so 7 / 2 gives 3 and -7 / 2 gives -3.
		if (this.IsInteger(obj1) && this.IsInteger(obj2)) {
			// A zero divisor gives null instead of throwing, so the whole condition evaluates to
			// false.
			if ((int)obj2 != 0) {
				return (int)obj1 / (int)obj2;
			} else {
				return null;
			}
		} else if (this.IsNumeric(obj1) && this.IsNumeric(obj2)) {
			// Division by 0.0 is also mapped to null, not to Infinity or NaN.
			if (Convert.ToDouble(obj2) != 0) {
				return Convert.ToDouble(obj1) / Convert.ToDouble(obj2);
			} else {
				return null;
			}
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates %/mod.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of %/mod.
	/// </returns>
	private object EvaluateMod(object obj1, object obj2) {
		if (this.IsInteger(obj1) && this.IsInteger(obj2)) {
			if ((int)obj2 != 0) {
				// The remainder takes the sign of the dividend, so -7 % 3 gives -1.
				return (int)obj1 % (int)obj2;
			} else {
				return null;
			}
		} else if (this.IsNumeric(obj1) && this.IsNumeric(obj2)) {
			if (Convert.ToDouble(obj2) != 0) {
				return Convert.ToDouble(obj1) % Convert.ToDouble(obj2);
			} else {
				return null;
			}
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates ^.
	/// </summary>
	/// <param name="obj1">First operand.</param>
	/// <param name="obj2">Second operand.</param>
	/// <returns>
	/// Result of ^.
	/// </returns>
	private object EvaluateExp(object obj1, object obj2) {
		if (this.IsInteger(obj1) && this.IsInteger(obj2)) {
			// This is the C# exclusive-or operator, not a power, so 2 ^ 3 gives 1.
			return (int)obj1 ^ (int)obj2;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates unary +.
	/// </summary>
	/// <param name="obj">Operand.</param>
	/// <returns>
	/// Positive value of obj.
	/// </returns>
	private object EvaluatePlus(object obj) {
		if (this.IsInteger(obj)) {
			return (int)obj;
		} else if (this.IsNumeric(obj)) {
			// The unboxing cast needs the exact type. IsNumeric guarantees double here because int
			// was handled by the branch above.
			return (double)obj;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates unary -.
	/// </summary>
	/// <param name="obj">Operand.</param>
	/// <returns>
	/// Negative value of obj.
	/// </returns>
	private object EvaluateMinus(object obj) {
		if (this.IsInteger(obj)) {
			return -(int)obj;
		} else if (this.IsNumeric(obj)) {
			return -(double)obj;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates ++.
	/// </summary>
	/// <param name="obj">Operand.</param>
	/// <returns>
	/// Result of ++.
	/// </returns>
	private object EvaluateInc(object obj) {
		// There is no variable to change, so ++x gives the value of +x; for example ++5 gives 5.
		return this.EvaluatePlus(obj);
	}

	/// <summary>
	/// Evaluates --.
	/// </summary>
	/// <param name="obj">Operand.</param>
	/// <returns>
	/// Result of --.
	/// </returns>
	private object EvaluateDec(object obj) {
		// This delegates to unary minus, so --5 gives -5, not 4.
		return this.EvaluateMinus(obj);
	}

	/// <summary>
	/// Evaluates !/not.
	/// </summary>
	/// <param name="obj">Operand.</param>
	/// <returns>
	/// Result of !/not.
	/// </returns>
	private object EvaluateNot(object obj) {
		if (this.IsBool(obj)) {
			return !(bool)obj;
		} else if (this.IsInteger(obj)) {
			// A non-bool int operand gets bitwise complement, so !0 gives -1 (an int), not true.
			return ~(int)obj;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Evaluates primary expression (name | constant).
	/// </summary>
	/// <param name="value">Value that represents primary expression.</param>
	/// <returns>
	/// Value of expression.
	/// </returns>
	private object EvaluatePrimaryExpression(string value) {
		object obj;

		// IsLiteral always sets obj, but a failed parse leaves it null, so null here means "not a
		// literal".
		if (!this.IsLiteral(value, out obj)) {
			return null;
		} else {
			return obj;
		}
	}

	/// <summary>
	/// Evaluates defined definition.
	/// </summary>
	/// <param name="name">Name of definition</param>
	/// <returns>
	/// Value of expression.
	/// </returns>
	protected virtual object EvaluateDefine(string name) {
		// Names are matched exactly with ordinal string comparison. AddDefine keeps at most one
		// node per name, so the first match is the only match.
		foreach (ISyntaxNode obj in this.defines) {
			if (obj.Name == name) {
				return this.EvaluateMacro(obj);
			}
		}
		// An undefined name gives false, not null, so it works as a bool operand in logical
		// operators.
		return false;
	}

	protected virtual object EvaluateMacro(ISyntaxNode node)
	{
		// A define with no body, such as a bare symbol, counts as true.
		if(!node.HasChildren)
			return true;

		// Only the first child is taken as the macro body. A macro whose body names itself
		// gives null for that inner use while it is being expanded.
		if(!expanding.Add(node))
			return null;
		try {
			return Eval(node.ChildList[0]);
		} finally {
			expanding.Remove(node);
		}
	}

	/// <summary>
	/// Evaluates syntax node (expression).
	/// </summary>
	/// <param name="node">Syntax node to evaluate.</param>
	/// <returns>
	/// Value of expression.
	/// </returns>
	protected virtual object Eval(ISyntaxNode node)
	{
		switch (node.NodeType) {
			case NodeTypes.ExpressionN:
				// Literal parsing runs before the define lookup, so a define named "true" or "123"
				// is never consulted.
				return this.EvaluateExpression(node.Name);
			case NodeTypes.Or:
				if (node.ChildCount == 2) {
					return this.EvaluateOr(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
				}
				return null;
			case NodeTypes.LogicalOr:
				if (node.ChildCount == 2) {
					return this.EvaluateLogicalOr(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
				}
				return null;
			case NodeTypes.And:
				if (node.ChildCount == 2) {
					return this.EvaluateAnd(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
				}
				return null;
			case NodeTypes.LogicalAnd:
				if (node.ChildCount == 2) {
					return this.EvaluateLogicalAnd(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
				}
				return null;
			case NodeTypes.Xor:
				if (node.ChildCount == 2) {
					return this.EvaluateXor(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
				}
				return null;
			case NodeTypes.Equality:
			case NodeTypes.EqualityExpression:
				if (node.ChildCount == 2) {
					switch (node.Name) {
						case "=":
						case "==":
							return this.EvaluateEqual(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
						case "<>":
						case "!=":
							return this.EvaluateNotEqual(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
						default:
							return null;
					}
				}
				return null;
			case NodeTypes.Relation:
				if (node.ChildCount == 2) {
					switch (node.Name) {
						case "<":
							return this.EvaluateLess(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
						case ">":
							return this.EvaluateMore(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
						case "<=":
							return this.EvaluateLessOrEqual(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
						case ">=":
							return this.EvaluateMoreOrEqual(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
						default:
							return null;
					}
				}
				return null;
			case NodeTypes.Shift:
				if (node.ChildCount == 2) {
					switch (node.Name) {
						case "<<":
							return this.EvaluateShiftLeft(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
						case ">>":
							return this.EvaluateShiftRight(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
						default:
							return null;
					}
				}
				return null;
			case NodeTypes.Additive:
				if (node.ChildCount == 2) {
					switch (node.Name) {
						case "+":
							return this.EvaluatePlus(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
						case "-":
							return this.EvaluateMinus(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
						default:
							return null;
					}
				}
				return null;
			case NodeTypes.Multiplicative:
				if (node.ChildCount == 2) {
					// ToLower lets "MOD" and "Mod" match "mod". The other operators have no
					// letters, so lowering does not affect them.
					switch (node.Name.ToLower()) {
						case "*":
							return this.EvaluateMul(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
						case "/":
						// Backslash is treated the same as "/", so int operands are still
						// truncated.
						case "\\":
							return this.EvaluateDiv(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
						case "%":
						case "mod":
							return this.EvaluateMod(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
						// "^" at multiplicative level goes to EvaluateExp, which is bitwise XOR,
						// the same as the Xor node.
						case "^":
							return this.EvaluateExp(this.Eval(node.ChildList[0]), this.Eval(node.ChildList[1]));
						default:
							return null;
					}
				}
				return null;
			case NodeTypes.Node:
				// evaluating only defined (defined(name))
				if(node.ChildCount == 2 && node.ChildList[0].Name == "defined") {
					// Expects defined(name) to appear as the node, then an argument wrapper, then
					// the name. Any other shape falls through to null.
					node = node.ChildList[1];
					if(node.HasChildren) {
						node = node.ChildList[0];
						if(node.HasChildren) {
							// True when a define of the inner name exists, whatever its body (0,
							// false or none); an unknown name gives false.
							foreach (ISyntaxNode define in this.defines) {
								if (define.Name == node.ChildList[0].Name) {
									return true;
								}
							}
							return false;
						}
					}
				}

				return null;
			case Syntax.NodeTypes.Unary:
				if (node.ChildCount == 1) {
					switch (node.Name.ToLower()) {
						case "+":
							return this.EvaluatePlus(this.Eval(node.ChildList[0]));
						case "-":
							return this.EvaluateMinus(this.Eval(node.ChildList[0]));
						case "++":
							return this.EvaluateInc(this.Eval(node.ChildList[0]));
						case "--":
							return this.EvaluateDec(this.Eval(node.ChildList[0]));
						case "!":
						case "~":
						case "not":
							return this.EvaluateNot(this.Eval(node.ChildList[0]));
						default:
							return null;
					}
				}
				return null;
			case Syntax.NodeTypes.IdentifierOrValue:
				// A bare identifier or value is only evaluated under a Primary parent; anywhere
				// else it gives null.
				if (node.Parent != null && node.Parent.NodeType == NodeTypes.Primary) {
					return EvaluatePrimaryExpression(node.Name);
				}
				return null;

			case NodeTypes.Parenthesized:
				if(node.ChildCount == 1) {
					return Eval(node.ChildList[0]);
				}
				break;
			case Syntax.NodeTypes.PostInc:
				if(node.ChildCount == 1) {
					return EvaluateInc(Eval(node.ChildList[0]));
				}
				break;
			case Syntax.NodeTypes.PostDec:
				if(node.ChildCount == 1) {
					return EvaluateDec(Eval(node.ChildList[0]));
				}
				break;

			default:
				break;
		}

		return null;
	}

		/// <summary>
		/// Determines whether value is literal (boolean, integer or string) and
		/// returns value of that literal in obj.
		/// </summary>
		/// <param name="value">Value to check.</param>
		/// <param name="obj">Value of the literal.</param>
		/// <returns>
		/// True if literal, false otherwise.
		/// </returns>
		public virtual bool IsLiteral(string value, out object obj)
		{
			obj = null;

			// is it boolean constant?
			bool isbool;
			// Boolean.TryParse ignores case and surrounding white space, so "TRUE" and " false "
			// are accepted.
			if (Boolean.TryParse(value, out isbool)) {
				obj = isbool;
				return true;
			}

			// is it integer constant?
			int isint;
			// int.TryParse uses the current culture and accepts a leading sign; values outside the
			// Int32 range fall through to double.
			if (int.TryParse(value, out isint)) {
				obj = isint;
				return true;
			}

			// is it floating point constant?
			double isdouble;
			// Parsing depends on the current culture, so "1.5" may be read differently, or
			// rejected, on systems that use a comma as the decimal separator.
			if (double.TryParse(value, out isdouble)) {
				obj = isdouble;
				return true;
			}

			// is it string constant?
			if (value.Length >= 2 && value.StartsWith("\"") && value.EndsWith("\"")) {
				// A lone quote is not taken as a string constant.
				obj = value.Substring(1, value.Length - 2);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Evaluates expression.
		/// </summary>
		/// <param name="value">Numeric expression to evaluate.</param>
		/// <returns>
		/// Result.
		/// </returns>
		public virtual object EvaluateExpression(string value) {
			// A name that does not parse as a literal is looked up as a define, so an unknown
			// symbol gives false, not null.
			object obj = this.EvaluatePrimaryExpression(value);
			if (obj == null) {
				obj = this.EvaluateDefine(value);
			}
			return obj;
		}

		/// <summary>
		/// Evaluates condition expression(s).
		/// </summary>
		/// <param name="node">Condition expression (node) to evaluate.</param>
		/// <returns>
		/// True if condition is met, false otherwise.
		/// </returns>
		public virtual bool EvaluateExpression(ISyntaxNode node) {
			object obj = this.Eval(node);
			// Only a boxed true counts as met; null, an int or a string all give false.
			return IsBool(obj) && (bool)obj;
		}

	/// <summary>Clears entire state of this evaluator.</summary>
	public virtual void Clear()
	{
		defines.Clear();
		undefinedSections.Clear();
	}

	public virtual void RemoveDefine(string name)
	{
		// Scans from the end and removes only one match; AddDefine keeps names unique, so one
		// removal is enough.
		for(int i = defines.Count-1; i >= 0; i--)
		{
			if(defines[i].Name == name)
			{
				defines.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Replace previously defined macro with the provided one.
	/// </summary>
	public virtual void AddDefine(ISyntaxNode node)
	{
		// Removing first keeps one node per name and puts the new node last.
		RemoveDefine(node.Name);
		defines.Add(node);
	}

	public void AddUndefinedSection(Point start, Point end)
	{
		// Width and height are differences of end minus start. If end comes before start, the
		// rectangle has a negative size; nothing normalizes it.
		undefinedSections.Add(new Rectangle(
			start.X,
			start.Y,
			end.X - start.X,
			end.Y - start.Y));
	}

	public Rectangle[] UndefinedSections {
		get {
			// Callers get null, not an empty array, when no section has been recorded.
			if (undefinedSections.Count == 0) 
				return null;
			Rectangle[] rects = new Rectangle[undefinedSections.Count];
			// The result is a copy, so callers cannot change the stored list through it.
			undefinedSections.CopyTo(rects, 0);
			return rects;
		}
	}

	private ISyntaxNodes defines = new SyntaxNodes();
	private IList<Rectangle> undefinedSections = new List<Rectangle>();
	private HashSet<ISyntaxNode> expanding = new HashSet<ISyntaxNode>();
	}
}

/*
 * Parses one statement or one parenthesized condition from the token stream and evaluates it as it
 * goes, using an operator-precedence stack. Main pulls tokens through Tools.ExtractForce and
 * pushes operands into the Root.ctt* operand table via Constant and Variable. It also pushes
 * operator codes through PolStack, which first runs every waiting operator of equal or higher rank
 * by dispatching on the code's range to RunAssignment, RunCompare, RunArithmetic or a RunFunction
 * method. Those executors read the top operand slots, build any result in storage from
 * GetWorkArea, move its descriptor down with RunCopyCTT and shrink the table. Everything shares
 * static state, so Main must reset it before each statement.
 */
using System;


/// <summary>
/// All members are static, so only one formula can be in progress at a time; any nested use would
/// share the fields below.
/// </summary>
public class Formula
{
	
	/// <summary>
	/// Number of operator codes held in Root.polstackvector; PolStack pushes at this index and
	/// reads the top at ppstack - 1.
	/// </summary>
	public static int ppstack = 0;
	/// <summary>
	/// Count of function calls whose argument list is still open: Main adds one when it pushes a
	/// function code, PolStack subtracts one when it pops a code above 300. While it is positive, a
	/// ',' or space after an operand separates arguments, and Variable looks past spaces before
	/// reading on.
	/// </summary>
	public static int infunction = 0;
	/// <summary>
	/// Class of the last extracted token as Main branches on it: 1 when only a delimiter was read,
	/// 2 for a name or string, 3 for an integer, 4 for a double. Constant reads this field to pick
	/// its storage, so callers set it just before calling Constant.
	/// </summary>
	public static int type = 0;
	/// <summary>
	/// Next free index in Root.int64data; Main seeds it from parameter[43], and GetWorkArea
	/// advances it, so arrays built during one statement are overwritten by the next.
	/// </summary>
	public static int npoint64data = 0;
	/// <summary>
	/// Next free index in Root.doubledata, seeded from parameter[44]; advanced by GetWorkArea and
	/// by Constant for double literals.
	/// </summary>
	public static int npodoubledata = 0;
	/// <summary>
	/// Next free index in Root.stringdata, seeded from parameter[45]; advanced by GetWorkArea and
	/// by Constant for string literals.
	/// </summary>
	public static int npostringdata = 0;
	
    /// <summary>
    /// Deferred postfix ++/-- records, filled by RunFunction20 and applied by Main when the
    /// statement ends. This array holds the operator code: 191 adds one, any other code subtracts
    /// one.
    /// </summary>
    public static int[] ppactvarop = null;
    /// <summary>
    /// Absolute index of the element to update, already combining base offset, row entry and column
    /// stride.
    /// </summary>
    public static int[] ppactvarpos = null;
    /// <summary>
    /// Element type of each record: 3 selects Root.int64data, anything else Root.doubledata.
    /// </summary>
    public static int[] ppactvartype = null;
	
/// <summary>
/// Parses and evaluates one statement. e == 1 reads a condition that must open with '(' or code 147
/// and returns the boolean code 11 (true) or 10 (false); any other e reads an assignment whose
/// target becomes operand slot 0. Returns 0 when ',' or ';' ends the statement or a '{' list has
/// been stored, and -99999 after an error has been reported.
/// </summary>
public static int Main(int e)
{
	int delim, t, j, indexEntry, func, expectOperand;
	String name;
	
	// The postfix record arrays are reallocated on every call with capacity parameter[50];
	// RunFunction20 fails once the record count reaches it.
	ppactvarop = new int [Tools.comVector.parameter[50]];
	ppactvarpos = new int [Tools.comVector.parameter[50]];
	ppactvartype = new int [Tools.comVector.parameter[50]];
	
	// Clears the operator stack and open-call count, which an earlier statement that returned
	// -99999 can leave non-zero.
	ppstack = 0;
	infunction = 0;
	
	// Work-area allocation restarts from the base offsets in parameters 43-45 each statement, so
	// intermediate arrays are only valid until Main is called again.
	npoint64data = Tools.comVector.parameter[43];
	npodoubledata = Tools.comVector.parameter[44];
	npostringdata = Tools.comVector.parameter[45];
	
	// parameter[51] counts the deferred postfix records of this statement.
	Tools.comVector.parameter[51] = 0;
	
	// Resets the allocation pointer into Root.subscriptarea (parameter[67]) to its base in
	// parameter[66]; every executor that builds an array result appends identity index lists
	// there.
	Tools.comVector.parameter[67] = Tools.comVector.parameter[66];
	
	// Empties the operand table; the first operand pushed lands in slot 0.
	Root.cttposition = 0;
	
	// Condition mode: the delimiter already extracted must open the expression.
	if (e == 1) {
	    delim = Tools.comVector.extractdelimiter;
	    if (delim == Tools.OP_PAREN) {
		// An opening parenthesis is pushed as marker code 1 with rank 2000, above every operator
		// code, so pushing it never pops anything.
		if (PolStack(1, 2000) == -99999) {
		    return(-99999);
		}
	    } else if (delim == 147) {
		if (PolStack(131, 130) == -99999) {
		    return(-99999);
		}
		if (PolStack(1, 2000) == -99999) {
		    return(-99999);
		}
	    } else {
		Msg.ErrMc(320001);
		return(-99999);
	    }
	} else {
	    // Assignment mode: the target variable becomes operand slot 0, and the delimiter after it
	    // selects the assignment operator.
	    if (Variable() == -99999) {
		return(-99999);
	    }
	    
	    if (Root.cttvartype[0] == 2) {
		Root.ndxorder[Root.cttvarndxpos[0]] = 0;
	    }
	    
	    // '=' (61) pushes 101; codes 137-140 push 102-105, which RunOpSymbol shows as +=, -=, *=,
	    // /=. All take rank 100, the lowest, so the assignment runs after everything on its right.
	    // Codes 148 and 149 make the statement a bare postfix ++ or -- on the target.
	    delim = Tools.comVector.extractdelimiter;
	    if (delim == 61) {
		if (PolStack(101, 100) == -99999) {
		    return(-99999);
		}
	    } else if (delim == 137) {
		if (PolStack(102, 100) == -99999) {
		    return(-99999);
		}
		// These compound delimiters also advance Root.nctPos[parameter[38]] by one; the plain '='
		// above does not.
		Root.nctPos[Tools.comVector.parameter[38]]++;
	    } else if (delim == 138) {
		if (PolStack(103, 100) == -99999) {
		    return(-99999);
		}
		Root.nctPos[Tools.comVector.parameter[38]]++;
	    } else if (delim == 139) {
		if (PolStack(104, 100) == -99999) {
		    return(-99999);
		}
		Root.nctPos[Tools.comVector.parameter[38]]++;
	    } else if (delim == 140) {
		if (PolStack(105, 100) == -99999) {
		    return(-99999);
		}
		Root.nctPos[Tools.comVector.parameter[38]]++;
	    } else if (delim == 148) {
		if (PolStack(191, 190) == -99999) {
		    return(-99999);
		}
		Root.nctPos[Tools.comVector.parameter[38]]++;
	    } else if (delim == 149) {
		if (PolStack(192, 190) == -99999) {
		    return(-99999);
		}
		Root.nctPos[Tools.comVector.parameter[38]]++;
	    } else {
		Msg.ErrMc(320002);
		return(-99999);
	    }
	}
	
	// expectOperand is 1 wherever a leading '+' or '-' must be read as a sign rather than a binary
	// operator; it starts at 1 for the first operand.
	expectOperand = 1;
	// One pass per operand: extract it, push it, then handle the delimiter that follows it. The
	// loop is left only through a return.
	for (;;) {
	    
	    // A string assignment extracts in mode 6, the mode RunConstantAssignment uses for string
	    // elements. An empty token before '{' is reclassified as a bare delimiter so the brace
	    // branch below is reached.
	    if ((e == 2) && (Root.cttvartype[0] == 2)) {
		type = Tools.ExtractForce(6);
		if (type == -99999) {
		    return(-99999);
		}
		if ((Tools.comVector.extractstring == "") && (Tools.comVector.extractdelimiter == 123)) {
		    type = 1;
		}
	    } else {
		type = Tools.ExtractForce(0);
		if (type == -99999) {
		    return(-99999);
		}
	    }
	    
	    // type 1: no operand text precedes the delimiter, so it can only be an opening
	    // parenthesis, '!', a sign or '{'; anything else falls through to the delimiter handling
	    // below.
	    if (type == 1) {
		delim = Tools.comVector.extractdelimiter;
		if (delim == Tools.OP_PAREN) {
		    if (PolStack(1, 2000) == -99999) {
			return(-99999);
		    }
		    expectOperand = 1;
		    continue;
		}
		// '!' (33) is legal only in conditions. It is pushed as 131 at rank 130 and later flips
		// the boolean produced after it.
		if (delim == 33) {
		    if (e != 1) {
			Tools.PutNL(Msg.MsgString(165001));
			Msg.ErrComDisp(2);
			Tools.PutNL(Msg.MsgString(320004));
			Tools.comVector.parameter[3] = 1;
			return(-99999);
		    }
		    if (PolStack(131, 130) == -99999) {
			return(-99999);
		    }
		    expectOperand = 0;
		    continue;
		}
		// A sign is accepted only as the first token of an operand. '+' is skipped; '-' pushes
		// unary minus 291 at rank 290, above every binary operator, so it applies to the next
		// operand first. expectOperand is cleared before the test, so a second sign in a row is
		// pushed as a binary operator.
		if (expectOperand == 1) {
		    expectOperand = 0;
		    if (delim == 43) {
			continue;
		    }
		    if (delim == 45) {
			if (PolStack(291, 290) == -99999) {
			    return(-99999);
			}
			continue;
		    }
		}
		// '{' starts a literal list for the whole target; RunConstantAssignment reads it through
		// the end of the statement and Main returns its outcome at once.
		if (delim == 123) {
		    if (RunConstantAssignment() != -99999) {
			return(0);
		    }
		    return(-99999);
		}
	    }
	    
	    // Any operand closes the window in which a sign may appear.
	    expectOperand = 0;
	    // A name directly followed by '(' is a call. Codes 351-353 are evaluated here and pushed
	    // as a constant; all other codes go on the operator stack and run once their argument list
	    // has closed.
	    if ((type == 2) && (Tools.comVector.extractdelimiter == Tools.OP_PAREN)) {
		func = Function();
		if (func == -99999) {
		    return(-99999);
		}
		// index(): Tools.IndexFunction and Tools.IndexSearch leave the value in extractint64. The
		// next token is read, then the value is pushed as an integer constant with type forced to
		// 3.
		if (func == 351) {
		    indexEntry = Tools.IndexFunction();
		    if (indexEntry == -99999) {
			return(-99999);
		    }
		    
		    Tools.comVector.extractint64 = Tools.IndexSearch(indexEntry, Tools.comVector.tempstring1);
		    if (Tools.comVector.extractint64 == -99999) {
			return(-99999);
		    }
		    
		    type = Tools.ExtractForce(0);
		    if (type == -99999) {
			return(-99999);
		    }
		    
		    type = 3;
		    if (Constant() == -99999) {
			return(-99999);
		    }
		} else if (func == 352) {
		    Tools.comVector.extractint64 = Tools.Count();
		    if (Tools.comVector.extractint64 == -99999) {
			return(-99999);
		    }
		    
		    type = Tools.ExtractForce(0);
		    if (type == -99999) {
			return(-99999);
		    }
		    
		    type = 3;
		    if (Constant() == -99999) {
			return(-99999);
		    }
		} else if (func == 353) {
		    if (Tools.ExtractString(200) == -99999) {
			return(-99999);
		    }
		    
		    delim = Tools.comVector.extractdelimiter;
		    
		    // After a space, one more extraction must produce a bare ')' with no text before it.
		    if (delim == Tools.SPACE) {
			type = Tools.ExtractForce(0);
			if (type == -99999) {
			    return(-99999);
			}
			
			if (type != 1) {
			    Tools.PutNL(Msg.MsgString(165001));
			    Msg.ErrComDisp(2);
			    Tools.PutNL(Msg.MsgString(320005));
			    Tools.comVector.parameter[3] = 1;
			    return(-99999);
			}
			
			delim = Tools.comVector.extractdelimiter;
			if (delim != Tools.CL_PAREN) {
			    Tools.PutNL(Msg.MsgString(165001)); 
			    Msg.ErrComDisp(2);
			    Tools.PutNL(Msg.MsgString(320005));
			    Tools.comVector.parameter[3] = 1;
			    return(-99999);
			}
		    }
		    
		    if (delim != Tools.CL_PAREN) {
			Tools.PutNL(Msg.MsgString(165001));
			Msg.ErrComDisp(2);
			Tools.PutNL(Msg.MsgString(320006));
			Tools.comVector.parameter[3] = 1;
			return(-99999);
		    }
		    
		    // The string is pushed before the next extraction, because Constant copies
		    // comVector.extractstring and that extraction can replace it.
		    type = 2;
		    if (Constant() == -99999) {
			return(-99999);
		    }
		    
		    type = Tools.ExtractForce(0);
		    if (type == -99999) {
			return(-99999);
		    }
		} else {
		    // General function: its code is pushed at rank 300, then a '(' marker. Pushing at rank
		    // 300 pops only codes of 300 and above.
		    if (PolStack(func, 300) == -99999) {
			return(-99999);
		    }
		    if (PolStack(1, 2000) == -99999) {
			return(-99999);
		    }
		    
		    expectOperand = 1;
		    infunction = infunction + 1;
		    
		    // Same operand-table capacity check as in Constant and Variable: parameter[63] is the
		    // number of operand slots.
		    if (Root.cttposition >= Tools.comVector.parameter[63]) {
			Tools.PutNL(Msg.MsgString(165001));
			Msg.ErrComDisp(2);
			Tools.PutNL(Msg.MsgString(320007));
			Tools.comVector.parameter[3] = 1;
			return(-99999);
		    }
		    
		    // The function code is also written into the operand table as a marker slot. The
		    // RunFunction executors check that this slot sits just below the arguments, then
		    // overwrite it with the result.
		    Root.cttvartype[Root.cttposition] = func;
		    Root.cttposition = Root.cttposition + 1;
		    continue;
		}
	    } else if (type == 2) {
		
		// A name without '(' is looked up as 'V:' + converted name among the parameter[37] index
		// entries.
		name = "V:" + Tools.ConvertChar(Tools.comVector.extractstring);
		j = 0;
		while ((j < Tools.comVector.parameter[37]) && (Root.ndxindexname[j] != name)) {
		    j = j + 1;
		}
		
		if (j < Tools.comVector.parameter[37]) {
		    if (Variable() == -99999) {
			return(-99999);
		    }
		} else if ((e == 1) || ((e == 2) && (Root.cttvartype[0] == 2))) {
		    if (Constant() == -99999) {
			return(-99999);
		    }
		}
	    } else if ((type == 3) || (type == 4)) {
		if (Constant() == -99999) {
		    return(-99999);
		}
	    }
	    
	    // Binary operator priorities: '+'/'-' 160, '*'/'/' 170, '#' (matrix product) 180, postfix
	    // ++/-- 190. An operand is expected again after a binary operator.
	    delim = Tools.comVector.extractdelimiter;
	    expectOperand = ((delim == 43) || (delim == 45) || (delim == 42) || (delim == 47) || (delim == Tools.SHARP)) ? 1 : 0;
	    // Rank decides what runs first. In a * b - c, pushing '-' at rank 160 pops the waiting 171
	    // (171 >= 160), so the product runs first. In a - b * c, '*' at rank 170 stops at 162, so
	    // b * c runs at the flush before the subtraction. In a - b + c, '+' pops 162 because ranks
	    // are equal, giving left-to-right order.
	    if (delim == 43) {
		if (PolStack(161, 160) == -99999) {
		    return(-99999);
		}
	    } else if (delim == 45) {
		if (PolStack(162, 160) == -99999) {
		    return(-99999);
		}
	    } else if (delim == 42) {
		if (PolStack(171, 170) == -99999) {
		    return(-99999);
		}
	    } else if (delim == 47) {
		if (PolStack(172, 170) == -99999) {
		    return(-99999);
		}
	    } else if (delim == Tools.SHARP) {
		if (PolStack(181, 180) == -99999) {
		    return(-99999);
		}
	    } else if (delim == 148) {
		if (PolStack(191, 190) == -99999) {
		    return(-99999);
		}
		Root.nctPos[Tools.comVector.parameter[38]]++;
	    } else if (delim == 149) {
		if (PolStack(192, 190) == -99999) {
		    return(-99999);
		}
		Root.nctPos[Tools.comVector.parameter[38]]++;
	    } else {
		// Inside an argument list, ',' or a space ends one argument. PolStack(0, 2) runs the
		// pending operators down to the enclosing '(' marker (code 1) but leaves the marker in
		// place.
		if (infunction > 0) {
		    delim = Tools.comVector.extractdelimiter;
		    if ((delim == Tools.COMMA) || (delim == Tools.SPACE)) {
			if (PolStack(0, 2) == -99999) {
			    return(-99999);
			}
			expectOperand = 1;
			continue;
		    }
		}
		
		// Code 135 is followed by a name and pushes a boolean operand: 11 when an index entry 'D:'
		// + name exists, otherwise 10. The name is not passed through ConvertChar here, unlike in
		// the variable lookups.
		if (Tools.comVector.extractdelimiter == 135) {
		    Root.nctPos[Tools.comVector.parameter[38]]++;
		    
		    type = Tools.ExtractForce(0);
		    if (type == -99999) {
			return(-99999);
		    }
		    
		    if (type != 2) {
			Tools.PutNL(Msg.MsgString(165001));
			Msg.ErrComDisp(2);
			Tools.PutNL(Msg.MsgString(320008));
			Tools.comVector.parameter[3] = 1;
			return(-99999);
		    }
		    
		    Tools.comVector.extractstring = "D:" + Tools.comVector.extractstring;
		    j = 0;
		    while ((j < Tools.comVector.parameter[37]) && (Tools.comVector.extractstring != Root.ndxindexname[j])) {
			j = j + 1;
		    }
		    
		    // This slot is written without the capacity check the other operand pushes perform.
		    Root.cttvartype[Root.cttposition] = 10;
		    if (j < Tools.comVector.parameter[37]) {
			Root.cttvartype[Root.cttposition] = 11;
		    }
		    Root.cttposition = Root.cttposition + 1;
		}
		
		// A ')' runs operators down to the matching '(' marker and removes it.
		delim = Tools.comVector.extractdelimiter;
		if (delim == Tools.CL_PAREN) {
		    if (PolStack(0, 1) == -99999) {
			return(-99999);
		    }
		    
		    // In a condition, the expression ends when this ')' closes the opening parenthesis.
		    // The stack is then either empty or holds only the leading '!' from code 147, which
		    // the full flush applies.
		    if ((e != 2) && ((ppstack == 0) || ((ppstack == 1) && (Root.polstackvector[0] != 1)))) {
			
			if ((ppstack == 1) && (PolStack(0, -10) == -99999)) {
			    return(-99999);
			}
			
			// A valid condition leaves exactly one operand, and it must be a boolean (10 or 11).
			if ((ppstack == 0) && (Root.cttposition == 1)) {
			    j = Root.cttvartype[0];
			    if ((j == 10) || (j == 11)) {
				return(j);
			    }
			    
			    Tools.PutNL(Msg.MsgString(165001));
			    Msg.ErrComDisp(2);
			    Tools.PutNL(Msg.MsgString(320010));
			    Tools.comVector.parameter[3] = 1;
			    return(-99999);
			}
			
			// The stack is empty but the operand count is not 1, so the operands were not combined
			// into a single value.
			Tools.PutNL(Msg.MsgString(165001));
			Msg.ErrComDisp(2);
			Tools.PutNL(Msg.MsgString(320009));
			Tools.comVector.parameter[3] = 1;
			return(-99999);
		    }
		} else if ((delim == Tools.COMMA) || (delim == Tools.SEMI_COLON)) {
		    if (PolStack(0, -10) == -99999) {
			return(-99999);
		    }
		    
		    if (ppstack != 0) {
			Tools.PutNL(Msg.MsgString(165001));
			Msg.ErrComDisp(2);
			Tools.PutNL(Msg.MsgString(320013));
			Tools.comVector.parameter[3] = 1;
			return(-99999);
		    }
		    // Deferred postfix updates are applied only now, after the statement's value is
		    // computed, so x++ contributes its old value. Each record adds or subtracts exactly 1
		    // at its stored absolute index.
		    t = 0;
		    if (0 < Tools.comVector.parameter[51]) {
			do {
			    if (ppactvartype[t] == 3) {
				if (ppactvarop[t] == 191) {
				    Root.int64data[ppactvarpos[t]]++;
				} else {
				    Root.int64data[ppactvarpos[t]]--;
				}
			    } else {
				if (ppactvarop[t] == 191) {
				    Root.doubledata[ppactvarpos[t]]++;
				} else {
				    Root.doubledata[ppactvarpos[t]]--;
				}
			    }
			    
			    t = t + 1;
			} while (t < Tools.comVector.parameter[51]);
		    }
		    
		    return(0);
		    
		} else {
		    // Any other delimiter must be a logical or comparison operator, allowed only in
		    // conditions. Ranks from low to high are '||' 110, '&&' 120, '==' and '!=' 140 and the
		    // relational operators 150, so in a < b || c == d both comparisons run before the
		    // '||'.
		    if (e != 1) {
			Tools.PutNL(Msg.MsgString(165001));
			Msg.ErrComDisp(2);
			Tools.PutNL(Msg.MsgString(320011));
			Tools.comVector.parameter[3] = 1;
			return(-99999);
		    } 
		    
		    if (delim == 141) {
			if (PolStack(111, 110) == -99999) {
			    return(-99999);
			}
			Root.nctPos[Tools.comVector.parameter[38]]++;
		    } else if (delim == 142) {
			if (PolStack(121, 120) == -99999) {
			    return(-99999);
			}
			Root.nctPos[Tools.comVector.parameter[38]]++;
		    } else if (delim == 143) {
			if (PolStack(141, 140) == -99999) {
			    return(-99999);
			}
			Root.nctPos[Tools.comVector.parameter[38]]++;
		    } else if (delim == 61) {
			if (PolStack(141, 140) == -99999) {
			    return(-99999);
			}
		    } else if (delim == 144) {
			if (PolStack(142, 140) == -99999) {
			    return(-99999);
			}
			Root.nctPos[Tools.comVector.parameter[38]]++;
		    } else if (delim == Tools.LT_BRACKET) {
			if (PolStack(151, 150) == -99999) {
			    return(-99999);
			}
		    } else if (delim == 145) {
			if (PolStack(152, 150) == -99999) {
			    return(-99999);
			}
			Root.nctPos[Tools.comVector.parameter[38]]++;
		    } else if (delim == Tools.GT_BRACKET) {
			if (PolStack(153, 150) == -99999) {
			    return(-99999);
			}
		    } else if (delim == 146) {
			if (PolStack(154, 150) == -99999) {
			    return(-99999);
			}
			Root.nctPos[Tools.comVector.parameter[38]]++;
		    } else {
			Tools.PutNL(Msg.MsgString(165001));
			Msg.ErrComDisp(2);
			Tools.PutNL(Msg.MsgString(320012));
			Tools.comVector.parameter[3] = 1;
			return(-99999);
		    }
		    // Each of these operators must be followed by an operand, so a sign is allowed again.
		    expectOperand = 1;
		}
	    }
	}
}



    /// <summary>
    /// Pushes operator code e after running every waiting operator whose code is at least rank s,
    /// so equal-rank operators run left to right. e = 0 pushes nothing: s = 1 closes a parenthesis,
    /// s = 2 separates function arguments and a negative s flushes the whole stack. Returns 0, or
    /// -99999 when an executor fails or the stack is malformed.
    /// </summary>
    public static int PolStack(int e, int s)
{
	int tos = 0;
	
	// Trace output is printed only when parameter[5] equals 321.
	if (Tools.comVector.parameter[5] == 321) {
	    Tools.PutNL("Pol tos<" + e + "> hoi<" + s + ">");
	}
	
	// Codes and ranks share one scale: the top code is compared directly with the new rank. For
	// example, 162 (binary '-') stops the loop against rank 170 but is popped against rank 160.
	if (ppstack > 0) {
	    do {
		tos = Root.polstackvector[ppstack - 1];
		if (tos < s) {
		    break;
		}
		// With s == 1, reaching the '(' marker (code 1) removes it and ends the call. For s of 2
		// or more, the marker already stopped the loop above. With the negative flush rank, a
		// marker falls through to the error just below.
		if ((tos == 1) && (s == 1)) {
		    ppstack = ppstack - 1;
		    return(0);
		}
		
		if (Tools.comVector.parameter[5] == 321) {
		    Tools.PutNL("Pol stv<" + tos + ">");
		}
		
		// Apart from the marker, codes below 100 cannot be executed.
		if (tos < 100) {
		    Msg.ErrMc(321001);
		    return(-99999);
		}
		
		// Dispatch by code range: 101-105 assignment, 111-154 logic and comparison, 161-181
		// arithmetic, 191-192 postfix, 291-308 unary minus and matrix functions, 321-329
		// element-wise functions, 361-363 multi-argument functions.
		if (tos < 110) {
		    if (RunAssignment(tos) == -99999) {
			return(-99999);
		    }
		} else if (tos < 160) {
		    if (RunCompare(tos) == -99999) {
			return(-99999);
		    }
		} else if (tos < 190) {
		    if (RunArithmetic(tos) == -99999) {
			return(-99999);
		    }
		} else if (tos < 200) {
		    if (RunFunction20(tos) == -99999) {
			return(-99999);
		    }
		} else if (tos < 310) {
		    if (RunFunction30(tos) == -99999) {
			return(-99999);
		    }
		} else if (tos < 330) {
		    if (RunFunction32(tos) == -99999) {
			return(-99999);
		    }
		} else if (tos < 365) {
		    if (RunFunction36(tos) == -99999) {
			return(-99999);
		    }
		} else {
		    Msg.ErrMc(321002);
		    return(-99999);
		}
		
		// An operator is removed only after its executor succeeded; function codes above 300 also
		// close one open call in infunction.
		ppstack = ppstack - 1;
		if (tos > 300) {
		    infunction = infunction - 1;
		}
	    } while (ppstack > 0);
	}
	
	// Pushes the code, failing when the stack already holds parameter[61] codes.
	if (e > 0) {
	    if (ppstack >= Tools.comVector.parameter[61]) {
		Msg.ErrMc(321003);
		return(-99999);
	    }
	    
	    Root.polstackvector[ppstack] = e;
	    ppstack = ppstack + 1;
	} else if ((s == 1) || ((s == 2) && (tos != 1))) {
	    Msg.ErrMc(321004);
	    return(-99999);
	}
	
	if (Tools.comVector.parameter[5] == 321) {
	    Tools.PutNL("Pol ppstack<" + ppstack + ">");
	}
	return(0);
}



    /// <summary>
    /// Appends the current literal as a scalar operand, choosing storage from the static type
    /// field. Type 2 copies extractstring into stringdata, 3 copies extractint64 into an int64 work
    /// slot, and anything else copies extractdouble into doubledata. Returns 0, or -99999 when the
    /// operand table or the storage is full.
    /// </summary>
    public static int Constant()
{
	int slot, p, limit;
	
	p = 0;
	if (Root.cttposition >= Tools.comVector.parameter[63]) {
	    Tools.PutNL(Msg.MsgString(165001));
	    Msg.ErrComDisp(0);
	    Tools.PutNL(Msg.MsgString(322001));
	    Tools.comVector.parameter[3] = 1;
	    return(-99999);
	}
	
	// String and double slots are taken inline with the same limit rule as GetWorkArea: the call
	// fails once the new count reaches parameter[29] × 1000 (parameter[27] × 1000 for doubles).
	if (type == 2) {
	    Root.cttvartype[Root.cttposition] = 2;
	    slot = npostringdata;
	    npostringdata = npostringdata + 1;
	    limit = Tools.comVector.parameter[29] * 1000;
	    if (npostringdata >= limit) {
		Msg.ErrMc(326003);
		return(-99999);
	    }
	    p = slot;
	    
	    Root.stringdata[slot] = Tools.comVector.extractstring;
	    Root.cttbeginpos[Root.cttposition] = slot;
	} else if (type == 3) {
	    Root.cttvartype[Root.cttposition] = 3;
	    p = GetWorkArea(3, 1, 1);
	    if (p == -99999) {
		return(-99999);
	    }
	    
	    Root.int64data[p] = Tools.comVector.extractint64;
	    Root.cttbeginpos[Root.cttposition] = p;
	} else {
	    Root.cttvartype[Root.cttposition] = 4;
	    slot = npodoubledata;
	    npodoubledata = npodoubledata + 1;
	    limit = Tools.comVector.parameter[27] * 1000;
	    if (npodoubledata >= limit) {
		Msg.ErrMc(326002);
		return(-99999);
	    }
	    p = slot;
	    
	    Root.doubledata[slot] = Tools.comVector.extractdouble;
	    Root.cttbeginpos[Root.cttposition] = slot;
	}
	
	// A scalar is described as a 1×1 selection whose subscript ranges both cover only entry 0 of
	// Root.subscriptarea. That entry must hold 0 for the element offset to equal cttbeginpos.
	Root.cttvarndxpos[Root.cttposition] = 0;
	
	Root.cttdim[Root.cttposition] = 0;
	
	Root.cttarraysz[Root.cttposition, 0] = 1;
	Root.cttarraysz[Root.cttposition, 1] = 1;
	
	Root.cttsubsfrom[Root.cttposition, 0] = 0;
	Root.cttsubsto[Root.cttposition, 0] = 1;
	Root.cttsubsfrom[Root.cttposition, 1] = 0;
	Root.cttsubsto[Root.cttposition, 1] = 1;
	
	Root.cttposition = Root.cttposition + 1;
	
	if (Tools.comVector.parameter[5] == 322) {
	    if (type == 2) {
		Tools.PutNL("Constant string<" + Root.stringdata[p] + ">");
	    }
	    
	    if (type == 3) {
		Tools.PutNL("Constant int<" + Root.int64data[p] + ">");
	    }
	    
	    if (type == 4) {
		Tools.PutNL("Constant double<" + Root.doubledata[p] + ">");
	    }
	}
	
	return(0);
}


    /// <summary>
    /// Maps the name after Tools.ConvertChar to its operation code and writes the converted name
    /// back into comVector.extractstring. Codes 351-353 are evaluated by Main itself; 301-308 run
    /// in RunFunction30, 321-329 in RunFunction32 and 361-363 in RunFunction36. 'inv'/'inverse' and
    /// 'log'/'ln' are synonyms; an unknown name reports an error and returns -99999.
    /// </summary>
    public static int Function()
{
	
	Tools.comVector.extractstring = Tools.ConvertChar(Tools.comVector.extractstring);
	
	if (Tools.comVector.extractstring == "index") {
	    return(351);
	}
	
	if (Tools.comVector.extractstring == "count") {
	    return(352);
	}
	
	if (Tools.comVector.extractstring == "string") {
	    return(353);
	}
	
	if (Tools.comVector.extractstring == "sum") {
	    return(301);
	}
	
	if (Tools.comVector.extractstring == "sum1") {
	    return(302);
	}
	
	if (Tools.comVector.extractstring == "sum2") {
	    return(303);
	}
	
	if ((Tools.comVector.extractstring == "inv") || (Tools.comVector.extractstring == "inverse")) {
	    return(304);
	}
	
	if (Tools.comVector.extractstring == "unit") {
	    return(305);
	}
	
	if (Tools.comVector.extractstring == "getdiag") {
	    return(306);
	}
	
	if (Tools.comVector.extractstring == "diag") {
	    return(307);
	}
	
	if (Tools.comVector.extractstring == "trans") {
	    return(308);
	}
	
	if (Tools.comVector.extractstring == "abs") {
	    return(321);
	}
	
	if (Tools.comVector.extractstring == "exp") {
	    return(322);
	}
	
	if (Tools.comVector.extractstring == "int5") {
	    return(323);
	}
	
	if (Tools.comVector.extractstring == "int9") {
	    return(324);
	}
	
	if (Tools.comVector.extractstring == "nz") {
	    return(325);
	}
	
	if (Tools.comVector.extractstring == "pz") {
	    return(326);
	}
	
	if ((Tools.comVector.extractstring == "log") || (Tools.comVector.extractstring == "ln")) {
	    return(327);
	}
	
	if (Tools.comVector.extractstring == "log10") {
	    return(328);
	}
	
	if (Tools.comVector.extractstring == "sqrt") {
	    return(329);
	}
	
	if (Tools.comVector.extractstring == "pow") {
	    return(361);
	}
	
	if (Tools.comVector.extractstring == "distr") {
	    return(362);
	}
	
	if (Tools.comVector.extractstring == "balance") {
	    return(363);
	}
	
	Msg.ErrMc(323001);
	return(-99999);
}


    /// <summary>
    /// Pushes the variable named by extractstring as an operand. It copies the variable's type,
    /// base offset, dimension count and sizes from its index entry, and for arrays calls
    /// Tools.Subscript to parse the bracketed selection. For arrays it also reads the token after
    /// ']', so Main sees the delimiter that follows the operand. Returns 0 or -99999.
    /// </summary>
    public static int Variable()
{
	int n, dim;
	String name = null;
	
	if (Root.cttposition >= Tools.comVector.parameter[63]) {
	    Tools.PutNL(Msg.MsgString(165001));
	    Msg.ErrComDisp(2);
	    Tools.PutNL(Msg.MsgString(325001));
	    Tools.comVector.parameter[3] = 1;
	    return(-99999);
	}
	
	name = "V:" + Tools.ConvertChar(Tools.comVector.extractstring);
	
	n = 0;
	// Linear search over the parameter[37] index entries; the first matching name wins.
	if (0 < Tools.comVector.parameter[37]) {
	    do {
		if (Root.ndxindexname[n] == name) {
		    break;
		}
		
		n = n + 1;
	    } while (n < Tools.comVector.parameter[37]);
	}
	
	if (n >= Tools.comVector.parameter[37]) {
	    Tools.PutNL(Msg.MsgString(165001));
	    Msg.ErrComDisp(2);
	    Tools.PutNL(Msg.MsgString(325002));
	    Tools.comVector.parameter[3] = 1;
	    return(-99999);
	}
	
	Root.cttvartype[Root.cttposition] = Root.ndxvartype[n];
	
	Root.cttvarndxpos[Root.cttposition] = n;
	
	Root.cttbeginpos[Root.cttposition] = Root.ndxbeginpos[n];
	
	dim = Root.ndxdim[n];
	
	Root.cttdim[Root.cttposition] = dim;
	
	int i;
	
	i = 0;
	// One size is copied per dimension, in dimension order.
	if (0 < dim) {
	    do {
		Root.cttarraysz[Root.cttposition, i] = Root.ndxarraysz[n, i];
		i++;
	    } while (i < dim);
	}
	
	// These defaults select element 0 in both of the first two dimensions, which is what a scalar
	// keeps.
	Root.cttsubsfrom[Root.cttposition, 0] = 0;
	Root.cttsubsfrom[Root.cttposition, 1] = 0;
	Root.cttsubsto[Root.cttposition, 0] = 1;
	Root.cttsubsto[Root.cttposition, 1] = 1;
	
	// An entry with a positive ndxmrctype carries its own ndxstring. Otherwise the ndxstring of
	// the 'A:assumed_st_' entry is used (the last one if several match), and the type becomes 303
	// for one dimension, 313 for two and 0 otherwise.
	if (Root.ndxmrctype[n] > 0) {
	    
	    Root.cttsectable[Root.cttposition] = Root.ndxstring[n];
	    
	    Root.cttmrctype[Root.cttposition] = Root.ndxmrctype[n];
	    
	} else {
	    
	    Root.cttsectable[Root.cttposition] = String.Empty;
	    
	    i = 0;
	    if (0 < Tools.comVector.parameter[37]) {
		do {
		    if (Root.ndxindexname[i] == "A:assumed_st_") {
			Root.cttsectable[Root.cttposition] = Root.ndxstring[i];
		    }
		    i++;
		} while (i < Tools.comVector.parameter[37]);
	    }
	    
	    Root.cttmrctype[Root.cttposition] = 0;
	    
	    if (dim == 1) {
		Root.cttmrctype[Root.cttposition] = 303;
	    }
	    
	    if (dim == 2) {
		Root.cttmrctype[Root.cttposition] = 313;
	    }
	}
	
	// A scalar must not be followed by '['. An array must be, with exactly dim subscripts closed
	// by ']'.
	if (dim == 0) {
	    if (Tools.comVector.extractdelimiter == 91) {
		Tools.PutNL(Msg.MsgString(165001));
		Msg.ErrComDisp(2);
		Tools.PutNL(Msg.MsgString(325003));
		Tools.comVector.parameter[3] = 1;
		return(-99999);
	    }
	} else {
	    
	    if (Tools.comVector.extractdelimiter != 91) {
		Tools.PutNL(Msg.MsgString(165001));
		Msg.ErrComDisp(2);
		Tools.PutNL(Msg.MsgString(325004));
		Tools.comVector.parameter[3] = 1;
		return(-99999);
	    }
	    
	    if (Tools.Subscript() == -99999) {
		return(-99999);
	    }
	    
	    if (Root.cttdimcount != dim) {
		Tools.PutNL(Msg.MsgString(165001));
		Msg.ErrComDisp(2);
		Tools.PutNL(Msg.MsgString(325005));
		Tools.comVector.parameter[3] = 1;
		return(-99999);
	    }
	    
	    if (Tools.comVector.extractdelimiter != 93) {
		Tools.PutNL(Msg.MsgString(165001));
		Msg.ErrComDisp(2);
		Tools.PutNL(Msg.MsgString(325006));
		Tools.comVector.parameter[3] = 1;
		return(-99999);
	    }
	    
	    // Outside function arguments, the next token is read normally. Inside them,
	    // Tools.SkipSpace returns the next code. Codes above 9 and below 300, other than '(' and
	    // 46, are extracted as the following delimiter; anything else leaves SPACE as the
	    // delimiter, so Main treats it as an argument separator.
	    if (infunction == 0) {
		type = Tools.ExtractForce(0);
		if (type == -99999) {
		    return(-99999);
		}
	    } else {
		i = Tools.SkipSpace();
		if (i == -99999) {
		    return(-99999);
		}
		
		if ((i < 300) && (i != Tools.OP_PAREN) && (i > 9) && (i != 46)) {
		    type = Tools.ExtractForce(0);
		    if (type == -99999) {
			return(-99999);
		    }
		} else {
		    Tools.comVector.extractdelimiter = Tools.SPACE;
		}
	    }
	}
	
	if (Tools.comVector.parameter[5] == 324) {
	    name = name.Remove(0, 2);
	    
	    Tools.PutNL("cttpos<" + Root.cttposition + "> name<" + name + "> dim<" + dim
		+ "> subs-i<" + Root.cttsubsfrom[Root.cttposition, 0] + "," + Root.cttsubsto[Root.cttposition, 0] 
		+ "> subs-j<" + Root.cttsubsfrom[Root.cttposition, 1] + "," + Root.cttsubsto[Root.cttposition, 1] + ">");
	}
	
	// The slot is committed only after every check has passed.
	Root.cttposition = Root.cttposition + 1;
	return(0);
}


    /// <summary>
    /// Bump allocator for result storage. It reserves w×h consecutive elements in int64data (type
    /// 3), doubledata (type 4) or stringdata (any other type) and returns the first index. It fails
    /// once the new top reaches parameter[25], [27] or [29] times 1000. Example: with npodoubledata
    /// at 100, a 3×4 double request returns 100 and moves the top to 112. Nothing is released until
    /// Main resets the tops.
    /// </summary>
    public static int GetWorkArea(int type, int w, int h)
{
	int r, area;
	
	area = w * h;
	if (type == 3) {
	    r = npoint64data;
	    npoint64data = npoint64data + area;
	    
	    if (npoint64data >= Tools.comVector.parameter[25] *  1000)
	    {
		Msg.ErrMc(326001);
		return(-99999);
	    }
	    
	    return(r);
	} else if (type == 4) {
	    
	    r = npodoubledata;
	    npodoubledata = npodoubledata + area;
	    
	    if (npodoubledata >= Tools.comVector.parameter[27] * 1000) {
		Msg.ErrMc(326002);
		return(-99999);
	    }
	    
	    return(r);
	} else {
	    
	    r = npostringdata;
	    npostringdata = npostringdata + area;
	    
	    if (npostringdata >= Tools.comVector.parameter[29] * 1000) {
		Msg.ErrMc(326003);
		return(-99999);
	    }
	    
	    return(r);
	}
	
    }


    /// <summary>
    /// Stores the top operand (right) into the one below it (left): code 101 is '=', and 102-105
    /// combine as +=, -=, *=, /=. The operand table is not shrunk. Up to two dimensions with
    /// conforming counts take the fast path; other shapes go through a general odometer loop that
    /// supports only '='.
    /// </summary>
    public static int RunAssignment(int e)
{
	int n, i, j, t, p, rp, li, ri, rj, zeros;
	
	if (Root.cttposition < 2) {
	    Msg.ErrMc(327001);
	    return(-99999);
	}
	
	// Selections are index lists in Root.subscriptarea. Element (i, j) of a two-dimensional
	// operand lives at begin + subscriptarea[from0 + i] + subscriptarea[from1 + j] × size0, so
	// data is stored column by column.
	int lp_type = Root.cttvartype[Root.cttposition - 2];
	int ld = Root.cttdim[Root.cttposition - 2];
	int lsubsfrom0 = Root.cttsubsfrom[Root.cttposition - 2, 0];
	int lsubsfrom1 = Root.cttsubsfrom[Root.cttposition - 2, 1];
	int lsubsep0 = Root.cttsubsto[Root.cttposition - 2, 0] - lsubsfrom0;
	int lsubsep1 = Root.cttsubsto[Root.cttposition - 2, 1] - lsubsfrom1;
	int lsize = Root.cttarraysz[Root.cttposition - 2, 0];
	int lp_position = Root.cttbeginpos[Root.cttposition - 2];
	
	int rp_type = Root.cttvartype[Root.cttposition - 1];
	int rd = Root.cttdim[Root.cttposition - 1];
	int rsubsfrom0 = Root.cttsubsfrom[Root.cttposition - 1, 0];
	int rsubsfrom1 = Root.cttsubsfrom[Root.cttposition - 1, 1];
	int rsubsep0 = Root.cttsubsto[Root.cttposition - 1, 0] - rsubsfrom0;
	int rsubsep1 = Root.cttsubsto[Root.cttposition - 1, 1] - rsubsfrom1;
	int rsize = Root.cttarraysz[Root.cttposition - 1, 0];
	int rp_position = Root.cttbeginpos[Root.cttposition - 1];
	
	if ((lp_type < 2) || (lp_type > 4)) {
	    Msg.ErrMsg(327002);
	    return(-99999);
	}
	
	if ((rp_type < 2) || (rp_type > 4)) {
	    Msg.ErrMsg(327003);
	    return(-99999);
	}
	
	// Fast path: each right count must equal the left count or be 1, and a count of 1 is repeated.
	// For example, assigning a 3×1 column to a 3×4 selection copies the column into all 4 columns.
	if (((lsubsep0 == rsubsep0) || (rsubsep0 == 1)) && ((lsubsep1 == rsubsep1) || (rsubsep1 == 1)) && (ld <= 2) && (rd <= 2)) {
	    zeros = 0;
	    
	    // Double target: an integer source is widened. Codes above 104 divide; dividing by zero
	    // stores 0 and is counted for a single warning after the loop.
	    if ((lp_type == 4) && ((rp_type == 4) || (rp_type == 3))) {
		rj = 0;
		for (j = 0; j < lsubsep1; j++) {
		    if (rsubsep1 > 1) {
			rj = j;
		    }
		    p = Root.subscriptarea[j + lsubsfrom1] * lsize + lp_position;
		    rp = Root.subscriptarea[rj + rsubsfrom1] * rsize + rp_position;
		    ri = 0;
		    for (i = 0; i < lsubsep0; i++) {
			if (rsubsep0 > 1) {
			    ri = i;
			}
			double z = (rp_type == 4) ? Root.doubledata[Root.subscriptarea[ri + rsubsfrom0] + rp] : Root.int64data[Root.subscriptarea[ri + rsubsfrom0] + rp];
			n = Root.subscriptarea[lsubsfrom0 + i] + p;
			if (e == 101) {
			    Root.doubledata[n] = z;
			} else if (e == 102) {
			    Root.doubledata[n] = Root.doubledata[n] + z;
			} else if (e == 103) {
			    Root.doubledata[n] = Root.doubledata[n] - z;
			} else if (e == 104) {
			    Root.doubledata[n] = Root.doubledata[n] * z;
			} else if (z != 0) {
			    Root.doubledata[n] = Root.doubledata[n] / z;
			} else {
			    zeros = zeros + 1;
			    Root.doubledata[n] = 0;
			}
		    }
		}
		
		if (zeros != 0) {
		    Msg.Warning1((rp_type == 4) ? 327008 : 327011, "" + zeros);
		}
		return(0);
	    }
	    
	    // Integer target: a double source is truncated toward zero by the cast, so 2.9 becomes 2
	    // and -2.9 becomes -2. Integer division also truncates.
	    if ((lp_type == 3) && ((rp_type == 3) || (rp_type == 4))) {
		rj = 0;
		for (j = 0; j < lsubsep1; j++) {
		    if (rsubsep1 > 1) {
			rj = j;
		    }
		    p = Root.subscriptarea[j + lsubsfrom1] * lsize + lp_position;
		    rp = Root.subscriptarea[rj + rsubsfrom1] * rsize + rp_position;
		    ri = 0;
		    for (i = 0; i < lsubsep0; i++) {
			if (rsubsep0 > 1) {
			    ri = i;
			}
			long z = (rp_type == 3) ? Root.int64data[Root.subscriptarea[ri + rsubsfrom0] + rp] : (long) Root.doubledata[Root.subscriptarea[ri + rsubsfrom0] + rp];
			n = Root.subscriptarea[lsubsfrom0 + i] + p;
			if (e == 101) {
			    Root.int64data[n] = z;
			} else if (e == 102) {
			    Root.int64data[n] = Root.int64data[n] + z;
			} else if (e == 103) {
			    Root.int64data[n] = Root.int64data[n] - z;
			} else if (e == 104) {
			    Root.int64data[n] = Root.int64data[n] * z;
			} else if (z != 0) {
			    Root.int64data[n] = Root.int64data[n] / z;
			} else {
			    zeros = zeros + 1;
			    Root.int64data[n] = 0;
			}
		    }
		}
		
		if (zeros != 0) {
		    Msg.Warning1((rp_type == 3) ? 327009 : 327010, "" + zeros);
		}
		return(0);
	    }
	    
	    // Strings accept '=' and '+=' (concatenation). Any other code fails on the first element
	    // with its symbol from RunOpSymbol.
	    if ((lp_type == 2) && (rp_type == 2)) {
		rj = 0;
		for (j = 0; j < lsubsep1; j++) {
		    if (rsubsep1 > 1) {
			rj = j;
		    }
		    p = Root.subscriptarea[j + lsubsfrom1] * lsize + lp_position;
		    rp = Root.subscriptarea[rj + rsubsfrom1] * rsize + rp_position;
		    ri = 0;
		    for (i = 0; i < lsubsep0; i++) {
			if (rsubsep0 > 1) {
			    ri = i;
			}
			n = Root.subscriptarea[lsubsfrom0 + i] + p;
			if (e == 101) {
			    Root.stringdata[n] = Root.stringdata[Root.subscriptarea[ri + rsubsfrom0] + rp];
			} else if (e == 102) {
			    Root.stringdata[n] = Root.stringdata[n] + Root.stringdata[Root.subscriptarea[ri + rsubsfrom0] + rp];
			} else {
			    Msg.ErrMsg1(327012, RunOpSymbol(e));
			    return(-99999);
			}
		    }
		}
		return(0);
	    }
	    
	    // Any other type pairing, such as a string with a number, is rejected.
	    Msg.ErrMsg(327013);
	    return(-99999);
	}
	
	// General path: each left dimension whose count is not 1 is matched to the first right
	// dimension with the same count, and that right count is then set to 1 so it cannot be matched
	// twice. For example, left counts (2, 3) against right counts (3, 2) map left 0 to right 1 and
	// left 1 to right 0, which stores the transpose.
	int[] lmap = new int[ld];
	// lcounter has one extra entry that absorbs the final carry out of the last dimension.
	int[] lcounter = new int[ld + 1];
	int[] lsizes = new int[ld];
	int[] lfrom = new int[ld];
	int[] lcount = new int[ld];
	int[] rcounter = new int[rd];
	int[] rsizes = new int[rd];
	int[] rfrom = new int[rd];
	int[] rcount = new int[rd];
	
	for (t = 0; t < rd; t++) {
	    rfrom[t] = Root.cttsubsfrom[Root.cttposition - 1, t];
	    rcount[t] = Root.cttsubsto[Root.cttposition - 1, t] - rfrom[t];
	    rsizes[t] = Root.cttarraysz[Root.cttposition - 1, t];
	}
	
	for (i = 0; i < ld; i++) {
	    lmap[i] = -1;
	    lfrom[i] = Root.cttsubsfrom[Root.cttposition - 2, i];
	    lcount[i] = Root.cttsubsto[Root.cttposition - 2, i] - lfrom[i];
	    lsizes[i] = Root.cttarraysz[Root.cttposition - 2, i];
	}
	
	// Matching is attempted only if some right dimension has more than one element; a right scalar
	// is simply repeated.
	bool spread = false;
	for (t = 0; t < rd; t++) {
	    if (rcount[t] > 1) {
		spread = true;
	    }
	}
	
	if (spread) {
	    for (i = 0; i < ld; i++) {
		n = lcount[i];
		if (n != 1) {
		    t = 0;
		    while ((t < rd) && (n != rcount[t])) {
			t = t + 1;
		    }
		    if (t >= rd) {
			Tools.PutNL(Msg.MsgString(165001));
			Msg.ErrComDisp(0);
			Tools.PutNL(Msg.MsgString(327004));
			Tools.comVector.parameter[3] = 1;
			return(-99999);
		    }
		    lmap[i] = t;
		    rcount[t] = 1;
		}
	    }
	}
	
	// A right dimension still above 1 was not matched by any left dimension, so its elements would
	// have nowhere to go.
	for (t = 0; t < rd; t++) {
	    if (rcount[t] > 1) {
		Tools.PutNL(Msg.MsgString(165001));
		Msg.ErrComDisp(0);
		Tools.PutNL(Msg.MsgString(327005));
		Tools.comVector.parameter[3] = 1;
		return(-99999);
	    }
	}
	
	// The general path supports plain '=' only.
	if (e != 101) {
	    Msg.ErrMsg1(327006, RunOpSymbol(e));
	    return(-99999);
	}
	
	for (i = 0; i < ld + 1; i++) {
	    lcounter[i] = 0;
	}
	for (t = 0; t < rd; t++) {
	    rcounter[t] = 0;
	}
	
	// lcounter works as an odometer over the left selection. It starts at -1 so the first
	// increment yields all zeros. Each step carries into the next dimension when a counter reaches
	// its count, and each mapped right counter follows its left counter. The loop ends when the
	// carry passes the last dimension.
	lcounter[0]--;
	
	for (;;) {
	    lcounter[0]++;
	    
	    if (ld <= 0) {
		break;
	    }
	    
	    bool done = false;
	    i = 0;
	    for (;;) {
		n = lmap[i];
		if (n >= 0) {
		    rcounter[n] = lcounter[i];
		}
		
		if (lcounter[i] < lcount[i]) {
		    break;
		}
		
		lcounter[i] = 0;
		lcounter[i + 1]++;
		
		if (n >= 0) {
		    rcounter[n] = 0;
		}
		
		i = i + 1;
		if (i >= ld) {
		    done = true;
		    break;
		}
	    }
	    
	    if (done) {
		break;
	    }
	    
	    // Offsets use strides that are running products of the sizes: dimension 0 has stride 1,
	    // dimension 1 stride size0, dimension 2 stride size0 × size1, and so on.
	    n = 1;
	    p = lp_position;
	    for (i = 0; i < ld; i++) {
		p = (Root.subscriptarea[lfrom[i] + lcounter[i]] * n) + p;
		n = lsizes[i] * n;
	    }
	    n = 1;
	    rp = rp_position;
	    for (t = 0; t < rd; t++) {
		rp = (Root.subscriptarea[rfrom[t] + rcounter[t]] * n) + rp;
		n = rsizes[t] * n;
	    }
	    
	    // Same type rules as the fast path, but only plain copies; double to integer truncates.
	    if ((lp_type == 4) && (rp_type == 4)) {
		Root.doubledata[p] = Root.doubledata[rp];
	    } else if ((lp_type == 4) && (rp_type == 3)) {
		Root.doubledata[p] = Root.int64data[rp];
	    } else if ((lp_type == 3) && (rp_type == 3)) {
		Root.int64data[p] = Root.int64data[rp];
	    } else if ((lp_type == 3) && (rp_type == 4)) {
		Root.int64data[p] = (long) Root.doubledata[rp];
	    } else if ((lp_type == 2) && (rp_type == 2)) {
		Root.stringdata[p] = Root.stringdata[rp];
	    } else {
		Msg.ErrMsg(327007);
		return(-99999);
	    }
	}
	
	return(0);
}



    /// <summary>
    /// Executes logic and comparison codes on the top operands, where a boolean is 10 (false) or 11
    /// (true). '||' and '&amp;&amp;' combine two booleans, and '!' flips one in place. The
    /// relational codes compare two conforming arrays element by element and leave one boolean that
    /// is 11 only if every element pair satisfies the relation.
    /// </summary>
    public static int RunCompare(int e)
{
	
	int i, j;
	if (e < 130) {
	    if (Root.cttposition < 2) {
		Msg.ErrMsg1(329001, RunOpSymbol(e));
		return(-99999);
	    }
	    
	    i = Root.cttvartype[Root.cttposition - 2];
	    j = Root.cttvartype[Root.cttposition - 1];
	    
	    if ((i != 10) && (i != 11)) {
		Msg.ErrMsg1(329002, RunOpSymbol(e));
		return(-99999);
	    }
	    
	    if ((j != 10) && (j != 11)) {
		Msg.ErrMsg1(329003, RunOpSymbol(e));
		return(-99999);
	    }
	    
	    // The result goes into the left slot, and the right slot is dropped.
	    Root.cttvartype[Root.cttposition - 2] = 10;
	    
	    // '||' is true if either side is 11; '&&' only if both are.
	    if (e == 111) {
		if ((i == 11) || (j == 11)) {
		    Root.cttvartype[Root.cttposition - 2] = 11;
		}
		Root.cttposition = Root.cttposition - 1;
		return(0);
	    }
	    
	    if (e == 121) {
		if ((i == 11) && (j == 11)) {
		    Root.cttvartype[Root.cttposition - 2] = 11;
		} else {
		    Root.cttvartype[Root.cttposition - 2] = 10;
		}
		Root.cttposition = Root.cttposition - 1;
		return(0);
	    }
	} 
	
	// '!' needs one boolean on top and flips it without changing the operand count.
	if (e == 131) {
	    if (Root.cttposition < 1) {
		Msg.ErrMsg1(329004, RunOpSymbol(131));
		return(-99999);
	    }
	    
	    i = Root.cttvartype[Root.cttposition - 1];
	    
	    if (i == 10) {
		Root.cttvartype[Root.cttposition - 1] = 11;
	    } else if (i == 11) {
		Root.cttvartype[Root.cttposition - 1] = 10;
	    } else {
		Msg.ErrMsg1(329005, RunOpSymbol(131));
		return(-99999);
	    }
	    
	    return(0);
	} 
	
	if (Root.cttposition < 2) {
	    Msg.ErrMsg1(329006, RunOpSymbol(e));
	    return(-99999);
	}
	
	i = Root.cttvartype[Root.cttposition - 2];
	j = Root.cttvartype[Root.cttposition - 1];
	
	if ((i < 2) || (i > 4)) {
	    Msg.ErrMsg1(329007, RunOpSymbol(e));
	    return(-99999);
	}
	
	if ((j < 2) || (j > 4)) {
	    Msg.ErrMsg1(329008, RunOpSymbol(e));
	    return(-99999);
	}
	
	// Strings compare only with strings; integers and doubles mix freely because both are
	// converted to double.
	if (((i == 2) || (j == 2)) && (i != j)) {
	    Msg.ErrMsg1(329009, RunOpSymbol(e));
	    return(-99999);
	}
	
	int ld = Root.cttdim[Root.cttposition - 2];
	int lsubsfrom0 = Root.cttsubsfrom[Root.cttposition - 2, 0];
	int lsubsfrom1 = Root.cttsubsfrom[Root.cttposition - 2, 1];
	int lsubsep0 = Root.cttsubsto[Root.cttposition - 2, 0] - lsubsfrom0;
	int lsubsep1 = Root.cttsubsto[Root.cttposition - 2, 1] - lsubsfrom1;
	int lsize = Root.cttarraysz[Root.cttposition - 2, 0];
	
	int rd = Root.cttdim[Root.cttposition - 1];
	int rsubsfrom0 = Root.cttsubsfrom[Root.cttposition - 1, 0];
	int rsubsfrom1 = Root.cttsubsfrom[Root.cttposition - 1, 1];
	int rsubsep0 = Root.cttsubsto[Root.cttposition - 1, 0] - rsubsfrom0;
	int rsubsep1 = Root.cttsubsto[Root.cttposition - 1, 1] - rsubsfrom1;
	int rsize = Root.cttarraysz[Root.cttposition - 1, 0];
	
	if (ld > 2) {
	    Msg.ErrMsg1(329010, RunOpSymbol(e));
	    return(-99999);
	}
	
	if (rd > 2) {
	    Msg.ErrMsg1(329011, RunOpSymbol(e));
	    return(-99999);
	}
	
	if ((e != 141) && (e != 142) && (e != 151) && (e != 152) && (e != 153) && (e != 154)) {
	    Msg.ErrMsg(329013);
	    return(-99999);
	}
	
	// Each dimension's counts must match, or one side must be 1 and is repeated. For example, a
	// 3×1 column against a 1×1 scalar compares all three elements with the scalar.
	if (((lsubsep0 != rsubsep0) && (lsubsep0 != 1) && (rsubsep0 != 1)) || ((lsubsep1 != rsubsep1) && (lsubsep1 != 1) && (rsubsep1 != 1))) {
	    Msg.ErrMsg1(329012, RunOpSymbol(e));
	    return(-99999);
	}
	
	int rows = Math.Max(lsubsep0, rsubsep0);
	int cols = Math.Max(lsubsep1, rsubsep1);
	
	// Base offsets are read before the table shrinks; the result then occupies the former left
	// slot and starts as false.
	int lbegin = Root.cttbeginpos[Root.cttposition - 2];
	int rbegin = Root.cttbeginpos[Root.cttposition - 1];
	
	Root.cttposition = Root.cttposition - 1;
	
	Root.cttvartype[Root.cttposition - 1] = 10;
	
	int lj = 0, rj = 0, li, ri, lp, rp, c, col, row;
	bool ok;
	for (col = 0; col < cols; col++) {
	    if (lsubsep1 > 1) {
		lj = col;
	    }
	    if (rsubsep1 > 1) {
		rj = col;
	    }
	    
	    lp = Root.subscriptarea[lj + lsubsfrom1] * lsize + lbegin;
	    rp = Root.subscriptarea[rj + rsubsfrom1] * rsize + rbegin;
	    
	    li = 0;
	    ri = 0;
	    for (row = 0; row < rows; row++) {
		if (lsubsep0 > 1) {
		    li = row;
		}
		if (rsubsep0 > 1) {
		    ri = row;
		}
		
		// Strings use String.Compare, whose sign gives the ordering.
		if (i == 2) {
		    c = String.Compare(Root.stringdata[Root.subscriptarea[li + lsubsfrom0] + lp], Root.stringdata[Root.subscriptarea[ri + rsubsfrom0] + rp]);
		    if (e == 141) {
			ok = (c == 0);
		    } else if (e == 142) {
			ok = (c != 0);
		    } else if (e == 151) {
			ok = (c < 0);
		    } else if (e == 152) {
			ok = (c <= 0);
		    } else if (e == 153) {
			ok = (c > 0);
		    } else {
			ok = (c >= 0);
		    }
		} else {
		    double a, b;
		    if (i == 3) {
			a = (double) Root.int64data[Root.subscriptarea[li + lsubsfrom0] + lp];
		    } else {
			a = Root.doubledata[Root.subscriptarea[li + lsubsfrom0] + lp];
		    }
		    if (j == 3) {
			b = (double) Root.int64data[Root.subscriptarea[ri + rsubsfrom0] + rp];
		    } else {
			b = Root.doubledata[Root.subscriptarea[ri + rsubsfrom0] + rp];
		    }
		    
		    if (e == 141) {
			ok = (a == b);
		    } else if (e == 142) {
			ok = (a != b);
		    } else if (e == 151) {
			ok = (a < b);
		    } else if (e == 152) {
			ok = (a <= b);
		    } else if (e == 153) {
			ok = (a > b);
		    } else {
			ok = (a >= b);
		    }
		}
		
		// The first failing pair ends the test with the result left at 10. For example, [1, 5] < 3
		// is false because 5 < 3 fails.
		if (!ok) {
		    return(0);
		}
	    }
	}
	
	Root.cttvartype[Root.cttposition - 1] = 11;
	
	return(0);
}



    /// <summary>
    /// Executes +, -, *, / element by element and '#' as a matrix product on the two top operands.
    /// The result is built as a fresh two-dimensional array in a work area, its descriptor is
    /// copied into the left slot with RunCopyCTT and the right slot is dropped. The descriptor is
    /// assembled in slot cttposition, just above the operands, so that slot must exist.
    /// </summary>
    public static int RunArithmetic(int e)
{
	int i, j, n, m, lj, rj, li, ri, lp, rp, zeros;
	
	if (Root.cttposition < 2) {
	    Msg.ErrMsg1(331001, RunOpSymbol(e));
	    return(-99999);
	}
	
	int lp_type = Root.cttvartype[Root.cttposition - 2];
	int rp_type = Root.cttvartype[Root.cttposition - 1];
	
	if ((lp_type < 2) || (lp_type > 4)) {
	    Msg.ErrMsg1(331002, RunOpSymbol(e));
	    return(-99999);
	}
	
	if ((rp_type < 2) || (rp_type > 4)) {
	    Msg.ErrMsg1(331003, RunOpSymbol(e));
	    return(-99999);
	}
	
	int ld = Root.cttdim[Root.cttposition - 2];
	int lsubsfrom0 = Root.cttsubsfrom[Root.cttposition - 2, 0];
	int lsubsfrom1 = Root.cttsubsfrom[Root.cttposition - 2, 1];
	int lsubsep0 = Root.cttsubsto[Root.cttposition - 2, 0] - lsubsfrom0;
	int lsubsep1 = Root.cttsubsto[Root.cttposition - 2, 1] - lsubsfrom1;
	int lsize = Root.cttarraysz[Root.cttposition - 2, 0];
	
	int rd = Root.cttdim[Root.cttposition - 1];
	int rsubsfrom0 = Root.cttsubsfrom[Root.cttposition - 1, 0];
	int rsubsfrom1 = Root.cttsubsfrom[Root.cttposition - 1, 1];
	int rsubsep0 = Root.cttsubsto[Root.cttposition - 1, 0] - rsubsfrom0;
	int rsubsep1 = Root.cttsubsto[Root.cttposition - 1, 1] - rsubsfrom1;
	int rsize = Root.cttarraysz[Root.cttposition - 1, 0];
	
	if (ld > 2) {
	    Msg.ErrMsg1(331004, RunOpSymbol(e));
	    return(-99999);
	}
	
	if (rd > 2) {
	    Msg.ErrMsg1(331005, RunOpSymbol(e));
	    return(-99999);
	}
	
	int rows, cols, lbegin, rbegin;
	
	// Element-wise codes: counts must match per dimension or one side must be 1, and the result
	// takes the larger count. For example, a 2×3 matrix plus a 1×3 row adds the row to both rows.
	if ((e == 161) || (e == 162) || (e == 171) || (e == 172)) {
	    if (((lsubsep0 != rsubsep0) && (lsubsep0 != 1) && (rsubsep0 != 1)) || ((lsubsep1 != rsubsep1) && (lsubsep1 != 1) && (rsubsep1 != 1))) {
		Msg.ErrMsg1(331006, RunOpSymbol(e));
		return(-99999);
	    }
	    
	    rows = Math.Max(lsubsep0, rsubsep0);
	    cols = Math.Max(lsubsep1, rsubsep1);
	    
	    // The result has two dimensions with sizes rows × cols and identity index lists 0..rows-1
	    // and 0..cols-1 appended at parameter[67]. Later reads of element (i, j) therefore land on
	    // m + j × rows + i.
	    Root.cttdim[Root.cttposition] = 2;
	    Root.cttvarndxpos[Root.cttposition] = 0;
	    Root.cttarraysz[Root.cttposition, 0] = rows;
	    Root.cttarraysz[Root.cttposition, 1] = cols;
	    
	    Root.cttsubsfrom[Root.cttposition, 0] = Tools.comVector.parameter[67];
	    for (i = 0; i < rows; i++) {
		Root.subscriptarea[Tools.comVector.parameter[67] + i] = i;
	    }
	    Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + rows;
	    Root.cttsubsto[Root.cttposition, 0] = Tools.comVector.parameter[67];
	    
	    Root.cttsubsfrom[Root.cttposition, 1] = Tools.comVector.parameter[67];
	    for (n = 0; n < cols; n++) {
		Root.subscriptarea[Tools.comVector.parameter[67] + n] = n;
	    }
	    Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + cols;
	    Root.cttsubsto[Root.cttposition, 1] = Tools.comVector.parameter[67];
	    
	    lbegin = Root.cttbeginpos[Root.cttposition - 2];
	    rbegin = Root.cttbeginpos[Root.cttposition - 1];
	    zeros = 0;
	    
	    // Two integers give an integer result. Integer division truncates, and a zero divisor
	    // stores 0 and is counted for the warning below.
	    if ((lp_type == 3) && (rp_type == 3)) {
		m = GetWorkArea(3, rows, cols);
		if (m == -99999) {
		    return(-99999);
		}
		
		Root.cttvartype[Root.cttposition] = 3;
		Root.cttbeginpos[Root.cttposition] = m;
		Root.cttvarndxpos[Root.cttposition] = 0;
		
		lj = 0;
		rj = 0;
		for (j = 0; j < cols; j++) {
		    if (lsubsep1 > 1) {
			lj = j;
		    }
		    if (rsubsep1 > 1) {
			rj = j;
		    }
		    lp = Root.subscriptarea[lj + lsubsfrom1] * lsize + lbegin;
		    rp = Root.subscriptarea[rj + rsubsfrom1] * rsize + rbegin;
		    
		    li = 0;
		    ri = 0;
		    for (i = 0; i < rows; i++) {
			if (lsubsep0 > 1) {
			    li = i;
			}
			if (rsubsep0 > 1) {
			    ri = i;
			}
			
			long a = Root.int64data[Root.subscriptarea[li + lsubsfrom0] + lp];
			long b = Root.int64data[Root.subscriptarea[ri + rsubsfrom0] + rp];
			// Output is written densely in column order, independent of the source selections.
			n = m + j * rows + i;
			if (e == 161) {
			    Root.int64data[n] = a + b;
			} else if (e == 162) {
			    Root.int64data[n] = a - b;
			} else if (e == 171) {
			    Root.int64data[n] = a * b;
			} else if (b != 0) {
			    Root.int64data[n] = a / b;
			} else {
			    zeros = zeros + 1;
			    Root.int64data[n] = 0;
			}
		    }
		}
	    } else if ((lp_type == 2) && (rp_type == 2)) {
		m = GetWorkArea(2, rows, cols);
		if (m == -99999) {
		    return(-99999);
		}
		
		Root.cttvartype[Root.cttposition] = 2;
		Root.cttbeginpos[Root.cttposition] = m;
		Root.cttvarndxpos[Root.cttposition] = 0;
		
		lj = 0;
		rj = 0;
		for (j = 0; j < cols; j++) {
		    if (lsubsep1 > 1) {
			lj = j;
		    }
		    if (rsubsep1 > 1) {
			rj = j;
		    }
		    lp = Root.subscriptarea[lj + lsubsfrom1] * lsize + lbegin;
		    rp = Root.subscriptarea[rj + rsubsfrom1] * rsize + rbegin;
		    
		    li = 0;
		    ri = 0;
		    for (i = 0; i < rows; i++) {
			if (lsubsep0 > 1) {
			    li = i;
			}
			if (rsubsep0 > 1) {
			    ri = i;
			}
			
			if (e != 161) {
			    Msg.ErrMsg1(3310007, RunOpSymbol(e));
			    return(-99999);
			}
			Root.stringdata[m + j * rows + i] = Root.stringdata[Root.subscriptarea[li + lsubsfrom0] + lp] + Root.stringdata[Root.subscriptarea[ri + rsubsfrom0] + rp];
		    }
		}
	    } else {
		m = GetWorkArea(4, rows, cols);
		if (m == -99999) {
		    return(-99999);
		}
		
		Root.cttvartype[Root.cttposition] = 4;
		Root.cttbeginpos[Root.cttposition] = m;
		Root.cttvarndxpos[Root.cttposition] = 0;
		
		if (((lp_type != 3) && (lp_type != 4)) || ((rp_type != 3) && (rp_type != 4))) {
		    Msg.ErrMsg1(331008, RunOpSymbol(e));
		    return(-99999);
		}
		
		lj = 0;
		rj = 0;
		for (j = 0; j < cols; j++) {
		    if (lsubsep1 > 1) {
			lj = j;
		    }
		    if (rsubsep1 > 1) {
			rj = j;
		    }
		    lp = Root.subscriptarea[lj + lsubsfrom1] * lsize + lbegin;
		    rp = Root.subscriptarea[rj + rsubsfrom1] * rsize + rbegin;
		    
		    li = 0;
		    ri = 0;
		    for (i = 0; i < rows; i++) {
			if (lsubsep0 > 1) {
			    li = i;
			}
			if (rsubsep0 > 1) {
			    ri = i;
			}
			
			double a = (lp_type == 3) ? Root.int64data[Root.subscriptarea[li + lsubsfrom0] + lp] : Root.doubledata[Root.subscriptarea[li + lsubsfrom0] + lp];
			double b = (rp_type == 3) ? Root.int64data[Root.subscriptarea[ri + rsubsfrom0] + rp] : Root.doubledata[Root.subscriptarea[ri + rsubsfrom0] + rp];
			n = m + j * rows + i;
			if (e == 161) {
			    Root.doubledata[n] = a + b;
			} else if (e == 162) {
			    Root.doubledata[n] = a - b;
			} else if (e == 171) {
			    Root.doubledata[n] = a * b;
			} else if (b != 0) {
			    Root.doubledata[n] = a / b;
			} else {
			    zeros = zeros + 1;
			    Root.doubledata[n] = 0;
			}
		    }
		}
	    }
	    
	    // Moves the result descriptor into the left operand's slot and drops the right one.
	    RunCopyCTT(Root.cttposition - 2, Root.cttposition);
	    Root.cttposition = Root.cttposition - 1;
	    
	    if (zeros != 0) {
		Msg.Warning1(331009, "" + zeros);
	    }
	    return(0);
	}
	
	// Matrix product: left columns must equal right rows. For example, a 2×3 times a 3×4 gives
	// 2×4, each element the sum of 3 products. Integer inputs give integers, otherwise doubles.
	if (e == 181) {
	    if (lsubsep1 != rsubsep0) {
		Msg.ErrMsg(331011);
		return(-99999);
	    }
	    
	    rows = lsubsep0;
	    cols = rsubsep1;
	    
	    Root.cttdim[Root.cttposition] = 2;
	    Root.cttvarndxpos[Root.cttposition] = 0;
	    
	    Root.cttarraysz[Root.cttposition, 0] = rows;
	    Root.cttarraysz[Root.cttposition, 1] = cols;
	    
	    Root.cttsubsfrom[Root.cttposition, 0] = Tools.comVector.parameter[67];
	    for (i = 0; i < rows; i++) {
		Root.subscriptarea[Tools.comVector.parameter[67] + i] = i;
	    }
	    Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + rows;
	    Root.cttsubsto[Root.cttposition, 0] = Tools.comVector.parameter[67];
	    
	    Root.cttsubsfrom[Root.cttposition, 1] = Tools.comVector.parameter[67];
	    for (n = 0; n < cols; n++) {
		Root.subscriptarea[Tools.comVector.parameter[67] + n] = n;
	    }
	    Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + cols;
	    Root.cttsubsto[Root.cttposition, 1] = Tools.comVector.parameter[67];
	    
	    lbegin = Root.cttbeginpos[Root.cttposition - 2];
	    rbegin = Root.cttbeginpos[Root.cttposition - 1];
	    
	    if ((lp_type == 3) && (rp_type == 3)) {
		m = GetWorkArea(3, rows, cols);
		if (m == -99999) {
		    return(-99999);
		}
		
		Root.cttvartype[Root.cttposition] = 3;
		Root.cttbeginpos[Root.cttposition] = m;
		
		for (j = 0; j < cols; j++) {
		    rp = Root.subscriptarea[j + rsubsfrom1] * rsize + rbegin;
		    for (i = 0; i < rows; i++) {
			// lp is only the row offset of the left element; its column offset is added for each
			// term inside the sum.
			lp = Root.subscriptarea[lsubsfrom0 + i];
			long sum = 0;
			for (n = 0; n < lsubsep1; n++) {
			    sum = sum + Root.int64data[Root.subscriptarea[rsubsfrom0 + n] + rp] * Root.int64data[Root.subscriptarea[lsubsfrom1 + n] * lsize + lp + lbegin];
			}
			Root.int64data[m + j * rows + i] = sum;
		    }
		}
		
		RunCopyCTT(Root.cttposition - 2, Root.cttposition);
		Root.cttposition = Root.cttposition - 1;
		return(0);
	    }
	    
	    m = GetWorkArea(4, rows, cols);
	    if (m == -99999) {
		return(-99999);
	    }
	    
	    Root.cttvartype[Root.cttposition] = 4;
	    Root.cttbeginpos[Root.cttposition] = m;
	    
	    if (((lp_type == 3) || (lp_type == 4)) && ((rp_type == 3) || (rp_type == 4))) {
		for (j = 0; j < cols; j++) {
		    rp = Root.subscriptarea[j + rsubsfrom1] * rsize + rbegin;
		    for (i = 0; i < rows; i++) {
			lp = Root.subscriptarea[lsubsfrom0 + i];
			double sum = 0;
			for (n = 0; n < lsubsep1; n++) {
			    int rpos = Root.subscriptarea[rsubsfrom0 + n] + rp;
			    int lpos = Root.subscriptarea[lsubsfrom1 + n] * lsize + lp + lbegin;
			    double rv = (rp_type == 3) ? Root.int64data[rpos] : Root.doubledata[rpos];
			    double lv = (lp_type == 3) ? Root.int64data[lpos] : Root.doubledata[lpos];
			    sum = rv * lv + sum;
			}
			Root.doubledata[m + j * rows + i] = sum;
		    }
		}
		
		RunCopyCTT(Root.cttposition - 2, Root.cttposition);
		Root.cttposition = Root.cttposition - 1;
		return(0);
	    }
	    
	    // A string operand cannot take part in a product.
	    Msg.ErrMsg1(3310007, RunOpSymbol(e));
	    return(-99999);
	}
	
	// Reached only for a code from 161 to 189 other than the five handled above.
	Msg.ErrMsg(3310010);
	return(-99999);
}



    /// <summary>
    /// Copies an operand descriptor from slot src to slot dest: type, base offset, dimension count,
    /// the first two sizes and the first two subscript ranges. cttvarndxpos, cttsectable and
    /// cttmrctype are not copied, so dest keeps its own.
    /// </summary>
    public static void RunCopyCTT(int dest, int src)
{
	
	Root.cttvartype[dest] = Root.cttvartype[src];
	Root.cttbeginpos[dest] = Root.cttbeginpos[src];
	Root.cttdim[dest] = Root.cttdim[src];
	
	Root.cttarraysz[dest, 0] = Root.cttarraysz[src, 0];
	Root.cttarraysz[dest, 1] = Root.cttarraysz[src, 1];
	Root.cttsubsfrom[dest, 0] = Root.cttsubsfrom[src, 0];
	Root.cttsubsfrom[dest, 1] = Root.cttsubsfrom[src, 1];
	Root.cttsubsto[dest, 0] = Root.cttsubsto[src, 0];
	Root.cttsubsto[dest, 1] = Root.cttsubsto[src, 1];
}



    /// <summary>
    /// Handles postfix ++ (191) and -- (192). The top operand must be a numeric selection of at
    /// most two dimensions with one element in each. The element's absolute index, type and code
    /// are recorded for Main to apply when the statement ends. The operand stays on the table
    /// unchanged, so the expression sees the old value.
    /// </summary>
    public static int RunFunction20(int e)
{
	int vartype = Root.cttvartype[Root.cttposition - 1];
	
	switch (vartype) {
		case 3:
		case 4: 
		    
		    int md = Root.cttdim[Root.cttposition - 1];
		    
		    int[] subsfrom = new int[3];
		    subsfrom[0] = Root.cttsubsfrom[Root.cttposition - 1, 0];
		    
		    subsfrom[1] = Root.cttsubsfrom[Root.cttposition - 1, 1];
		    
		    int[] subsep = new int[3];
		    subsep[0] = Root.cttsubsto[Root.cttposition - 1, 0] - subsfrom[0];
		    subsep[1] = Root.cttsubsto[Root.cttposition - 1, 1] - subsfrom[1];
		    
		    int size0 = Root.cttarraysz[Root.cttposition - 1, 0];
		    int p = Root.cttbeginpos[Root.cttposition - 1];
		    
		    if (md > 2) {
			Tools.PutNL(Msg.MsgString(165001));
			Msg.ErrComDisp(0);
			Tools.PutNL(Msg.MsgString(333002));
			Tools.comVector.parameter[3] = 1;
			return(-99999);
			
		    }
		    
		    // More than one selected element in either of the first two dimensions is rejected,
		    // since only one element can be recorded.
		    if ((subsep[0] > 1) || (subsep[1] > 1)) {
			Msg.ErrMsg(333003);
			return(-99999);
			
		    }
		    
		    ppactvarop[Tools.comVector.parameter[51]] = e;
		    // Absolute index = base + row entry + column entry × size0, as in the other executors.
		    int k = Root.subscriptarea[subsfrom[1]] * size0;
		    
		    int pos = p + (Root.subscriptarea[subsfrom[0]] + k);
			
		    ppactvarpos[Tools.comVector.parameter[51]] = pos;
		    ppactvartype[Tools.comVector.parameter[51]] = vartype;
		    
		    // The count is bumped before the bound check, so at most parameter[50] - 1 records
		    // fit.
		    Tools.comVector.parameter[51] = Tools.comVector.parameter[51] + 1;
		    if (Tools.comVector.parameter[51] >= Tools.comVector.parameter[50]) {
			Msg.ErrMsg(333004);
			return(-99999);
			
		    }
		    return(0);
		
		default: 
		    Msg.ErrMsg(333001);
		    return(-99999);
		
	} 
	
}

    /// <summary>
    /// Fills the assignment target (operand slot 0) from a brace list such as '{1, 2, 3, 4}'.
    /// Values are read in column order: all rows of the first selected column, then the next
    /// column, so a 2×2 target gets (0,0)=1, (1,0)=2, (0,1)=3, (1,1)=4. Elements are separated by
    /// ',' or a space, and '}' must come exactly on the last element.
    /// </summary>
    public static int RunConstantAssignment()
{
	
	int delim;
	int d = 0;
	int i = 0;
	int p;
	int rows, begin, from0, dim, cols;
	int size0, from1;
	
	// Drops every operand except the target; the assignment operator waiting on the stack is not
	// executed.
	Root.cttposition = 1;
	dim = Root.cttdim[Root.cttposition - 1];
	int vartype = Root.cttvartype[Root.cttposition - 1];
	from0 = Root.cttsubsfrom[Root.cttposition - 1, 0];
	from1 = Root.cttsubsfrom[Root.cttposition - 1, 1];
	
	rows = Root.cttsubsto[Root.cttposition - 1, 0] - from0;
	cols = Root.cttsubsto[Root.cttposition - 1, 1] - from1;
	
	size0 = Root.cttarraysz[Root.cttposition - 1, 0];
	begin = Root.cttbeginpos[Root.cttposition - 1];
	if (dim > 2) {
	    Tools.PutNL(Msg.MsgString(165001));
	    Msg.ErrComDisp(0);
	    Tools.PutNL(Msg.MsgString(334001));
	    Tools.comVector.parameter[3] = 1;
	    return(-99999);
	}
	
	// Integer targets accept only integer literals (type 3).
	if (vartype == 3) {
	    
	    d = 0;
	    while (d < cols) {
		
		p = Root.subscriptarea[d + from1] * size0 + begin;
		i = 0;
		while (i < rows) {
		    type = Tools.ExtractForce(0);
		    if (type == -99999) {
			return(-99999);
		    }
		    if (type != 3) {
			Msg.ErrMc(334002);
			return(-99999);
		    }
		    
		    Root.int64data[Root.subscriptarea[i + from0] + p] = Tools.comVector.extractint64;
		    delim = Tools.comVector.extractdelimiter;
		    // ';' or '}' ends the inner loop early. '}' then ends the list, while ';' is always
		    // rejected just after, so a ';' inside braces is an error.
		    if ((delim == Tools.SEMI_COLON) || (delim == 125)) {
			break;
		    }
		    if ((delim != Tools.COMMA) && (delim != Tools.SPACE)) {
			Msg.ErrMc(334003);
			return(-99999);
		    }
		    i = i + 1;
		}
		
		delim = Tools.comVector.extractdelimiter;
		if (delim == 125) {
		    break;
		}
		if (delim == Tools.SEMI_COLON) {
		    Msg.ErrMc(334004);
		    return(-99999);
		}
		
		d = d + 1;
	    }
	    
	} else if (vartype == 4) {
	    
	    d = 0;
	    while (d < cols) {
		
		p = Root.subscriptarea[d + from1] * size0 + begin;
		i = 0;
		while (i < rows) {
		    type = Tools.ExtractForce(3);
		    if (type == -99999) {
			return(-99999);
		    }
		    if ((type != 3) && (type != 4)) {
			Msg.ErrMc(334005);
			return(-99999);
		    }
		    if (type == 3) {
			Root.doubledata[Root.subscriptarea[from0 + i] + p] = (double) Tools.comVector.extractint64;
		    } else {
			Root.doubledata[Root.subscriptarea[from0 + i] + p] = Tools.comVector.extractdouble;
		    }
		    
		    delim = Tools.comVector.extractdelimiter;
		    if ((delim == Tools.SEMI_COLON) || (delim == 125)) {
			break;
		    }
		    if ((delim != Tools.COMMA) && (delim != Tools.SPACE)) {
			Msg.ErrMc(334006);
			return(-99999);
		    }
		    i = i + 1;
		}
		
		delim = Tools.comVector.extractdelimiter;
		if (delim == 125) {
		    break;
		}
		if (delim == Tools.SEMI_COLON) {
		    Msg.ErrMc(334007);
		    return(-99999);
		}
		
		d = d + 1;
	    }
	    
	} else if (vartype == 2) {
	    
	    d = 0;
	    while (d < cols) {
		
		p = Root.subscriptarea[d + from1] * size0 + begin;
		i = 0;
		while (i < rows) {
		    type = Tools.ExtractForce(6);
		    if (type == -99999) {
			return(-99999);
		    }
		    if (type != 2) {
			Msg.ErrMc(334008);
			return(-99999);
		    }
		    
		    Root.stringdata[Root.subscriptarea[i + from0] + p] = Tools.comVector.extractstring;
		    
		    delim = Tools.comVector.extractdelimiter;
		    if ((delim == Tools.SEMI_COLON) || (delim == 125)) {
			break;
		    }
		    if ((delim != Tools.COMMA) && (delim != Tools.SPACE)) {
			Msg.ErrMc(334009);
			return(-99999);
		    }
		    i = i + 1;
		}
		
		delim = Tools.comVector.extractdelimiter;
		if (delim == 125) {
		    break;
		}
		if (delim == Tools.SEMI_COLON) {
		    Msg.ErrMc(334010);
		    return(-99999);
		}
		
		d = d + 1;
	    }
	    
	}
	
	// After the loops the list must have reached '}'. With more values than selected elements, the
	// loops end on a ',' instead and fail here.
	if (Tools.comVector.extractdelimiter != 125) {
	    Msg.ErrMc(334011);
	    return(-99999);
	}
	
	// The token after '}' must be a bare ';' or ',' that ends the statement.
	type = Tools.ExtractForce(0);
	if (type == -99999) {
	    return(-99999);
	}
	
	if (type == 1) {
	    delim = Tools.comVector.extractdelimiter;
	    if ((delim == Tools.SEMI_COLON) || (delim == Tools.COMMA)) {
		// i and d still point at the element where '}' was read, so they equal rows - 1 and cols -
		// 1 only when the list filled the selection exactly. For example, '{1, 2, 3}' for a 2×2
		// target stops at i = 0, d = 1 and is rejected.
		if ((i == rows - 1) && (d == cols - 1)) {
		    return(0);
		} else {
		    Msg.ErrMc(334013);
		    return(-99999);
		}
	    }
	}
	
	Msg.ErrMc(334012);
	return(-99999);
	
}



    /// <summary>
    /// Returns the source symbol for an operation code, used in error messages; any code not listed
    /// gives "???".
    /// </summary>
    public static String RunOpSymbol(int e)
{
	
	if (e == 101) {
	    return("" + '=');
	} else if (e == 102) {
	    return("+=");
	} else if (e == 103) {
	    return("-=");
	} else if (e == 104) {
	    return("*=");
	} else if (e == 105) {
	    return("/=");
	} else if (e == 111) {
	    return("||");
	} else if (e == 121) {
	    return("&&");
	} else if (e == 131) {
	    return("!");
	} else if (e == 141) {
	    return("==");
	} else if (e == 142) {
	    return("!=");
	} else if (e == 151) {
	    return("" + '<');
	} else if (e == 152) {
	    return("<=");
	} else if (e == 153) {
	    return("" + '>');
	} else if (e == 154) {
	    return(">=");
	} else if (e == 161) {
	    return("" + '+');
	} else if (e == 162) {
	    return("" + '-');
	} else if (e == 171) {
	    return("" + '*');
	} else if (e == 172) {
	    return("" + '/');
	} else if (e == 181) {
	    return("#");
	} else if (e == 301) {
	    return("sum()");
	} else if (e == 291) {
	    return("-sign");
	} else if (e == 298) {
	    return("++");
	} else if (e == 299) {
	    return("--");
	} else if (e == 302) {
	    return("sum1()");
	} else if (e == 303) {
	    return("sum2()");
	} else if (e == 304) {
	    return("inverse()");
	} else if (e == 305) {
	    return("unit()");
	} else if (e == 306) {
	    return("getdiag()");
	} else if (e == 307) {
	    return("diag()");
	} else if (e == 308) {
	    return("trans()");
	} else if (e == 321) {
	    return("abs()");
	} else if (e == 322) {
	    return("exp()");
	} else if (e == 323) {
	    return("int5()");
	} else if (e == 324) {
	    return("int9()");
	} else if (e == 325) {
	    return("nz()");
	} else if (e == 326) {
	    return("pz()");
	} else if (e == 327) {
	    return("log()");
	} else if (e == 328) {
	    return("log10()");
	} else if (e == 329) {
	    return("sqrt()");
	} else if (e == 351) {
	    return("index()");
	} else if (e == 352) {
	    return("count()");
	} else if (e == 361) {
	    return("pow()");
	} else if (e == 362) {
	    return("distr()");
	} else if (e == 363) {
	    return("balance()");
	}
	return("???");
	
}



    /// <summary>
    /// Executes unary minus (291) and the matrix functions sum, sum1, sum2, inverse, unit, getdiag,
    /// diag and trans on the top operand, which must be an integer or double array of up to two
    /// dimensions. The result is built in slot cttposition with fresh identity subscripts and work
    /// storage, then copied down.
    /// </summary>
    public static int RunFunction30(int e)
{
	
	// Unary minus needs only its operand; the functions also need their marker below it.
	if (Root.cttposition < ((e == 291) ? 1 : 2)) {
	    Msg.ErrMsg1(336001, RunOpSymbol(e));
	    return(-99999);
	}
	
	// Function arguments must sit directly above the marker slot that Main wrote with the same
	// code.
	if ((e != 291) && (Root.cttvartype[Root.cttposition - 2] != e))
	{
	    Msg.ErrMsg1(336002, RunOpSymbol(e));
	    return(-99999);
	}
	
	int d, i, j, c, src;
	int orows = 0;
	int ocols = 0;

	int vartype = Root.cttvartype[Root.cttposition - 1];
	
	if ((vartype != 3) && (vartype != 4)) {
	    Msg.ErrMsg1(336003, RunOpSymbol(e));
	    return(-99999);
	}
	
	int bd = Root.cttdim[Root.cttposition - 1];
	int from0 = Root.cttsubsfrom[Root.cttposition - 1, 0];
	int from1 = Root.cttsubsfrom[Root.cttposition - 1, 1];
	int rows = Root.cttsubsto[Root.cttposition - 1, 0] - from0;
	int cols = Root.cttsubsto[Root.cttposition - 1, 1] - from1;
	int size0 = Root.cttarraysz[Root.cttposition - 1, 0];
	int p = Root.cttbeginpos[Root.cttposition - 1];
	
	if (bd > 2) {
	    Msg.ErrMsg1(336004, RunOpSymbol(e));
	    return(-99999);
	}
	
	// 291 and 301-303 keep the input type. Unary minus keeps rows × cols, sum gives 1×1, sum1
	// gives 1 × cols (one sum per column) and sum2 gives rows × 1 (one sum per row). For example,
	// a 3×2 input gives 2 values from sum1 and 3 from sum2.
	if (e <= 303) {
	    
	    ocols = cols;
	    orows = rows;
	    
	    if (e == 301) {
		orows = 1;
		ocols = 1;
	    } else if (e == 302) {
		orows = 1;
	    } else if (e == 303) {
		ocols = 1;
	    }
	    
	    Root.cttvartype[Root.cttposition] = vartype;
	    
	    Root.cttdim[Root.cttposition] = 2;
	    Root.cttvarndxpos[Root.cttposition] = 0;
	    
	    Root.cttarraysz[Root.cttposition, 0] = orows;
	    Root.cttarraysz[Root.cttposition, 1] = ocols;
	    
	    Root.cttsubsfrom[Root.cttposition, 0] = Tools.comVector.parameter[67];
	    for (d = 0; d < orows; d++) {
		Root.subscriptarea[Tools.comVector.parameter[67] + d] = d;
	    }
	    Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + orows;
	    Root.cttsubsto[Root.cttposition, 0] = Tools.comVector.parameter[67];
	    
	    Root.cttsubsfrom[Root.cttposition, 1] = Tools.comVector.parameter[67];
	    for (i = 0; i < ocols; i++) {
		Root.subscriptarea[Tools.comVector.parameter[67] + i] = i;
	    }
	    Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + ocols;
	    Root.cttsubsto[Root.cttposition, 1] = Tools.comVector.parameter[67];
	    
	    d = GetWorkArea(vartype, orows, ocols);
	    if (d == -99999) {
		return(-99999);
	    }
	    
	    Root.cttbeginpos[Root.cttposition] = d;
	    
	    if (e == 291) {
		for (j = 0; j < ocols; j++) {
		    c = Root.subscriptarea[j + from1] * size0 + p;
		    for (i = 0; i < orows; i++) {
			src = Root.subscriptarea[from0 + i] + c;
			if (vartype == 3) {
			    Root.int64data[d + j * orows + i] = -Root.int64data[src];
			} else {
			    Root.doubledata[d + j * orows + i] = -Root.doubledata[src];
			}
		    }
		}
		
		// No marker lies below unary minus, so the result replaces its operand and the operand
		// count is unchanged.
		RunCopyCTT(Root.cttposition - 1, Root.cttposition);
		return(0);
	    }
	    
	    if (e == 301) {
		if (vartype == 3) {
		    long lsum = 0;
		    for (j = 0; j < cols; j++) {
			c = Root.subscriptarea[j + from1] * size0 + p;
			for (i = 0; i < rows; i++) {
			    lsum = lsum + Root.int64data[Root.subscriptarea[i + from0] + c];
			}
		    }
		    Root.int64data[d] = lsum;
		} else {
		    double dsum = 0;
		    for (j = 0; j < cols; j++) {
			c = Root.subscriptarea[j + from1] * size0 + p;
			for (i = 0; i < rows; i++) {
			    dsum = Root.doubledata[Root.subscriptarea[i + from0] + c] + dsum;
			}
		    }
		    Root.doubledata[d] = dsum;
		}
		
		// The result overwrites the function marker two slots down, and the argument slot is
		// dropped.
		RunCopyCTT(Root.cttposition - 2, Root.cttposition);
		Root.cttposition = Root.cttposition - 1;
		return(0);
	    }
	    
	    // With orows = 1, the sum of column j lands at d + j.
	    if (e == 302) {
		for (j = 0; j < cols; j++) {
		    c = Root.subscriptarea[j + from1] * size0 + p;
		    if (vartype == 3) {
			long lsum = 0;
			for (i = 0; i < rows; i++) {
			    lsum = lsum + Root.int64data[Root.subscriptarea[i + from0] + c];
			}
			Root.int64data[d + j * orows] = lsum;
		    } else {
			double dsum = 0;
			for (i = 0; i < rows; i++) {
			    dsum = Root.doubledata[Root.subscriptarea[i + from0] + c] + dsum;
			}
			Root.doubledata[d + j * orows] = dsum;
		    }
		}
		
		RunCopyCTT(Root.cttposition - 2, Root.cttposition);
		Root.cttposition = Root.cttposition - 1;
		return(0);
	    }
	    
	    // Row i's sum lands at d + i, since the output has a single column.
	    if (e == 303) {
		for (i = 0; i < rows; i++) {
		    int r = Root.subscriptarea[from0 + i];
		    if (vartype == 3) {
			long lsum = 0;
			for (j = 0; j < cols; j++) {
			    c = Root.subscriptarea[j + from1] * size0 + p;
			    lsum = lsum + Root.int64data[c + r];
			}
			Root.int64data[d + i] = lsum;
		    } else {
			double dsum = 0;
			for (j = 0; j < cols; j++) {
			    c = Root.subscriptarea[j + from1] * size0 + p;
			    dsum = Root.doubledata[c + r] + dsum;
			}
			Root.doubledata[d + i] = dsum;
		    }
		}
		
		RunCopyCTT(Root.cttposition - 2, Root.cttposition);
		Root.cttposition = Root.cttposition - 1;
		return(0);
	    }
	}
	
	if ((e == 304) || (e == 305)) {
	    
	    // unit(n) needs a 1×1 integer and produces an n×n double identity matrix; the integer is
	    // narrowed to int.
	    if (e == 305) {
		if ((vartype == 3) && (rows == 1) && (cols == 1)) {
		    d = Root.subscriptarea[from1] * size0;
		    cols = (int) Root.int64data[Root.subscriptarea[from0] + d + p];
		    rows = cols;
		} else {
		    Msg.ErrMsg(336005);
		    return(-99999);
		}
	    }
	    
	    // inverse and unit always produce doubles.
	    Root.cttvartype[Root.cttposition] = 4;
	    
	    Root.cttdim[Root.cttposition] = 2;
	    Root.cttvarndxpos[Root.cttposition] = 0;
	    
	    Root.cttarraysz[Root.cttposition, 0] = rows;
	    Root.cttarraysz[Root.cttposition, 1] = cols;
	    
	    Root.cttsubsfrom[Root.cttposition, 0] = Tools.comVector.parameter[67];
	    for (d = 0; d < rows; d++) {
		Root.subscriptarea[Tools.comVector.parameter[67] + d] = d;
	    }
	    Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + rows;
	    Root.cttsubsto[Root.cttposition, 0] = Tools.comVector.parameter[67];
	    
	    Root.cttsubsfrom[Root.cttposition, 1] = Tools.comVector.parameter[67];
	    for (i = 0; i < cols; i++) {
		Root.subscriptarea[Tools.comVector.parameter[67] + i] = i;
	    }
	    Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + cols;
	    Root.cttsubsto[Root.cttposition, 1] = Tools.comVector.parameter[67];
	    
	    d = GetWorkArea(4, rows, cols);
	    if (d == -99999) {
		return(-99999);
	    }
	    
	    Root.cttbeginpos[Root.cttposition] = d;
	    
	    // inverse: the selection is copied into the work area as doubles and inverted there by
	    // Gauss-Jordan elimination with partial pivoting, so the input operand is left as it was.
	    if (e == 304) {
		if (rows != cols) {
		    Msg.ErrMsg(336006);
		    return(-99999);
		}
		
		for (j = 0; j < cols; j++) {
		    c = Root.subscriptarea[j + from1] * size0 + p;
		    for (i = 0; i < rows; i++) {
			src = Root.subscriptarea[from0 + i] + c;
			if (vartype == 3) {
			    Root.doubledata[d + j * rows + i] = Root.int64data[src];
			} else {
			    Root.doubledata[d + j * rows + i] = Root.doubledata[src];
			}
		    }
		}
		
		// perm tracks which original row each position holds after the swaps.
		int[] perm = new int[rows];
		for (i = 0; i < rows; i++) {
		    perm[i] = i;
		}
		
		// For each column j, the pivot is the row at or below j with the largest absolute value;
		// for example, column values 2 and -5 pick the row holding -5. A zero maximum means the
		// matrix is singular.
		int pivot = 0;
		for (j = 0; j < cols; j++) {
		    int colBase = d + j * rows;
		    double max = 0;
		    for (i = j; i < rows; i++) {
			double v = Root.doubledata[colBase + i];
			if (max < Math.Abs(v)) {
			    pivot = i;
			    max = Math.Abs(v);
			}
		    }
		    
		    if (max == 0) {
			Tools.PutNL(Msg.MsgString(165001));
			Msg.ErrComDisp(0);
			Tools.PutNL(Msg.MsgString(336007));
			Tools.comVector.parameter[3] = 1;
			return(-99999);
		    }
		    
		    // Setting the pivot element to 1 before scaling makes it hold 1 / pivot after the row
		    // is scaled, which builds the inverse in the matrix's own storage.
		    double scale = 1 / Root.doubledata[colBase + pivot];
		    Root.doubledata[colBase + pivot] = 1;
		    
		    // The row swap is recorded so it can be undone as a column swap at the end.
		    i = perm[j];
		    perm[j] = perm[pivot];
		    perm[pivot] = i;
		    
		    // Swaps row j with the pivot row across all columns and scales the new row j by 1 /
		    // pivot.
		    for (c = 0; c < cols; c++) {
			int a = d + c * rows + j;
			double tmp = Root.doubledata[a + pivot - j];
			Root.doubledata[a + pivot - j] = Root.doubledata[a];
			Root.doubledata[a] = tmp * scale;
		    }
		    
		    // Eliminates column j from every other row. The entry is zeroed first, so the update
		    // leaves -f / pivot there, which is the inverse's entry for that row and column.
		    for (i = 0; i < rows; i++) {
			if (i != j) {
			    double f = Root.doubledata[colBase + i];
			    Root.doubledata[colBase + i] = 0;
			    if (f != 0) {
				for (c = 0; c < cols; c++) {
				    int a = d + c * rows + i;
				    Root.doubledata[a] = Root.doubledata[a] - Root.doubledata[a + j - i] * f;
				}
			    }
			}
		    }
		}
		
		// Row swaps during elimination permute the inverse's columns. Each column c whose perm
		// entry is not c is swapped with the column w where perm[w] == c.
		for (c = 0; c < rows; c++) {
		    if (perm[c] != c) {
			int found = -1;
			for (int w = c; w < cols; w++) {
			    if (perm[w] == c) {
				for (i = 0; i < rows; i++) {
				    double tmp = Root.doubledata[d + c * rows + i];
				    Root.doubledata[d + c * rows + i] = Root.doubledata[d + w * rows + i];
				    Root.doubledata[d + w * rows + i] = tmp;
				}
				found = rows;
				perm[w] = perm[c];
			    }
			}
			
			if (found < 0) {
			    Tools.PutNL(Msg.MsgString(165001));
			    Msg.ErrComDisp(0);
			    Tools.PutNL(Msg.MsgString(336008));
			    Tools.comVector.parameter[3] = 1;
			    return(-99999);
			}
		    }
		}
		
		RunCopyCTT(Root.cttposition - 2, Root.cttposition);
		Root.cttposition = Root.cttposition - 1;
		return(0);
	    }
	    
	    // unit: zeros with ones on the diagonal.
	    for (j = 0; j < cols; j++) {
		for (i = 0; i < rows; i++) {
		    Root.doubledata[d + j * rows + i] = 0;
		}
		Root.doubledata[d + j * rows + j] = 1;
	    }
	    
	    RunCopyCTT(Root.cttposition - 2, Root.cttposition);
	    Root.cttposition = Root.cttposition - 1;
	    return(0);
	}
	
	// 306-308 keep the input type. getdiag gives rows × 1 and needs a square selection; trans
	// gives cols × rows; diag needs a row or column of n elements and gives n × n.
	if (e >= 306) {
	    
	    if (e == 306) {
		orows = rows;
		ocols = 1;
	    } else if (e == 308) {
		orows = cols;
		ocols = rows;
	    } else if (e == 307) {
		if ((rows != 1) && (cols != 1)) {
		    Msg.ErrMsg(336009);
		    return(-99999);
		}
		
		ocols = Math.Max(rows, cols);
		orows = ocols;
	    }
	    
	    Root.cttvartype[Root.cttposition] = vartype;
	    
	    Root.cttdim[Root.cttposition] = 2;
	    Root.cttvarndxpos[Root.cttposition] = 0;
	    
	    Root.cttarraysz[Root.cttposition, 0] = orows;
	    Root.cttarraysz[Root.cttposition, 1] = ocols;
	    
	    Root.cttsubsfrom[Root.cttposition, 0] = Tools.comVector.parameter[67];
	    for (d = 0; d < orows; d++) {
		Root.subscriptarea[Tools.comVector.parameter[67] + d] = d;
	    }
	    Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + orows;
	    Root.cttsubsto[Root.cttposition, 0] = Tools.comVector.parameter[67];
	    
	    Root.cttsubsfrom[Root.cttposition, 1] = Tools.comVector.parameter[67];
	    for (i = 0; i < ocols; i++) {
		Root.subscriptarea[Tools.comVector.parameter[67] + i] = i;
	    }
	    Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + ocols;
	    Root.cttsubsto[Root.cttposition, 1] = Tools.comVector.parameter[67];
	    
	    d = GetWorkArea(vartype, orows, ocols);
	    if (d == -99999) {
		return(-99999);
	    }
	    
	    Root.cttbeginpos[Root.cttposition] = d;
	    
	    if (e == 306) {
		if (rows != cols) {
		    Msg.ErrMsg(336010);
		    return(-99999);
		}
		
		for (i = 0; i < cols; i++) {
		    // Diagonal element i uses the i-th row index and the i-th column index of the
		    // selection.
		    src = Root.subscriptarea[from0 + i] + Root.subscriptarea[from1 + i] * size0 + p;
		    if (vartype == 3) {
			Root.int64data[d + i] = Root.int64data[src];
		    } else {
			Root.doubledata[d + i] = Root.doubledata[src];
		    }
		}
		
		RunCopyCTT(Root.cttposition - 2, Root.cttposition);
		Root.cttposition = Root.cttposition - 1;
		return(0);
	    }
	    
	    if (e == 307) {
		for (j = 0; j < ocols; j++) {
		    for (i = 0; i < orows; i++) {
			if (vartype == 3) {
			    Root.int64data[d + j * orows + i] = 0;
			} else {
			    Root.doubledata[d + j * orows + i] = 0;
			}
		    }
		    
		    // diag: a column supplies element j from its row j, a row from its column j; every
		    // other cell stays zero.
		    if (cols == 1) {
			src = Root.subscriptarea[from0 + j] + Root.subscriptarea[from1] * size0 + p;
		    } else {
			src = Root.subscriptarea[from0] + Root.subscriptarea[j + from1] * size0 + p;
		    }
		    
		    if (vartype == 3) {
			Root.int64data[d + j * orows + j] = Root.int64data[src];
		    } else {
			Root.doubledata[d + j * orows + j] = Root.doubledata[src];
		    }
		}
		
		RunCopyCTT(Root.cttposition - 2, Root.cttposition);
		Root.cttposition = Root.cttposition - 1;
		return(0);
	    }
	    
	    if (e == 308) {
		for (j = 0; j < ocols; j++) {
		    for (i = 0; i < orows; i++) {
			// trans: output (i, j) is input (j, i).
			src = Root.subscriptarea[from0 + j] + Root.subscriptarea[from1 + i] * size0 + p;
			if (vartype == 3) {
			    Root.int64data[d + j * orows + i] = Root.int64data[src];
			} else {
			    Root.doubledata[d + j * orows + i] = Root.doubledata[src];
			}
		    }
		}
		
		RunCopyCTT(Root.cttposition - 2, Root.cttposition);
		Root.cttposition = Root.cttposition - 1;
		return(0);
	    }
	}
	
	return(0);
}



    /// <summary>
    /// Applies an element-wise function to the single argument above its marker. The result has the
    /// same shape, lives in new work storage and replaces the marker slot. abs, int5, int9, nz and
    /// pz keep the input type; exp, log/ln, log10 and sqrt always give doubles and fail on
    /// arguments outside their domain.
    /// </summary>
    public static int RunFunction32(int e)
{
	
	if (Root.cttposition < 2) {
	    Msg.ErrMsg1(337001, RunOpSymbol(e));
	    return(-99999);
	}
	
	// The marker slot below the argument must hold this function's code.
	if (Root.cttvartype[Root.cttposition - 2] != e) {
	    Msg.ErrMsg1(337002, RunOpSymbol(e));
	    return(-99999);
	}
	
	double a;
	long al;
	
	int i, j, m, c, src, dst;
	
	int rp_type = Root.cttvartype[Root.cttposition - 1];
	
	if ((rp_type != 3) && (rp_type != 4)) {
	    Msg.ErrMsg1(337003, RunOpSymbol(e));
	    return(-99999);
	}
	
	int bd = Root.cttdim[Root.cttposition - 1];
	int from0 = Root.cttsubsfrom[Root.cttposition - 1, 0];
	int from1 = Root.cttsubsfrom[Root.cttposition - 1, 1];
	int rows = Root.cttsubsto[Root.cttposition - 1, 0] - from0;
	int cols = Root.cttsubsto[Root.cttposition - 1, 1] - from1;
	int size0 = Root.cttarraysz[Root.cttposition - 1, 0];
	int p = Root.cttbeginpos[Root.cttposition - 1];
	
	if (bd > 2) {
	    Msg.ErrMsg1(337004, RunOpSymbol(e));
	    return(-99999);
	}
	
	// The result descriptor is built before the code is checked; the double functions below
	// overwrite the type with 4.
	Root.cttvartype[Root.cttposition] = rp_type;
	
	Root.cttdim[Root.cttposition] = 2;
	Root.cttvarndxpos[Root.cttposition] = 0;
	
	Root.cttarraysz[Root.cttposition, 0] = rows;
	Root.cttarraysz[Root.cttposition, 1] = cols;
	
	Root.cttsubsfrom[Root.cttposition, 0] = Tools.comVector.parameter[67];
	for (i = 0; i < rows; i++) {
	    Root.subscriptarea[Tools.comVector.parameter[67] + i] = i;
	}
	Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + rows;
	Root.cttsubsto[Root.cttposition, 0] = Tools.comVector.parameter[67];
	
	Root.cttsubsfrom[Root.cttposition, 1] = Tools.comVector.parameter[67];
	for (j = 0; j < cols; j++) {
	    Root.subscriptarea[Tools.comVector.parameter[67] + j] = j;
	}
	Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + cols;
	Root.cttsubsto[Root.cttposition, 1] = Tools.comVector.parameter[67];
	
	// For integers only abs, nz and pz change values; int5 and int9 copy them unchanged.
	if ((e == 321) || (e == 323) || (e == 324) || (e == 325) || (e == 326)) {
	    
	    m = GetWorkArea(rp_type, rows, cols);
	    if (m == -99999) {
		return(-99999);
	    }
	    
	    Root.cttbeginpos[Root.cttposition] = m;
	    
	    for (j = 0; j < cols; j++) {
		c = Root.subscriptarea[j + from1] * size0 + p;
		for (i = 0; i < rows; i++) {
		    src = Root.subscriptarea[from0 + i] + c;
		    dst = m + j * rows + i;
		    if (rp_type == 3) {
			al = Root.int64data[src];
			if (e == 321) {
			    al = Math.Abs(al);
			} else if (e == 325) {
			    if (al < 0) {
				al = 0;
			    }
			} else if ((e == 326) && (al > 0)) {
			    al = 0;
			}
			Root.int64data[dst] = al;
		    } else {
			a = Root.doubledata[src];
			if (e == 321) {
			    a = Math.Abs(a);
			} else if (e == 323) {
			    if (a > 0) {
				a = a + 0.5;
			    } else {
				a = a - 0.5;
			    }
			    a = (long) a;
			} else if (e == 324) {
			    if (a > 0) {
				a = a + 0.999999999;
			    } else {
				a = a - 0.999999999;
			    }
			    a = (long) a;
			} else if (e == 325) {
			    if (a < 0) {
				a = 0;
			    }
			} else if ((e == 326) && (a > 0)) {
			    a = 0;
			}
			Root.doubledata[dst] = a;
		    }
		}
	    }
	    
	    RunCopyCTT(Root.cttposition - 2, Root.cttposition);
	    Root.cttposition = Root.cttposition - 1;
	    
	    return(0);
	}
	
	if ((e == 322) || (e == 327) || (e == 328) || (e == 329)) {
	    
	    m = GetWorkArea(4, rows, cols);
	    if (m == -99999) {
		return(-99999);
	    }
	    
	    Root.cttvartype[Root.cttposition] = 4;
	    Root.cttbeginpos[Root.cttposition] = m;
	    
	    for (j = 0; j < cols; j++) {
		c = Root.subscriptarea[j + from1] * size0 + p;
		for (i = 0; i < rows; i++) {
		    src = Root.subscriptarea[from0 + i] + c;
		    dst = m + j * rows + i;
		    if (rp_type == 3) {
			a = (double) Root.int64data[src];
		    } else {
			a = Root.doubledata[src];
		    }
		    
		    if (e == 322) {
			Root.doubledata[dst] = Math.Exp(a);
		    } else if (e == 327) {
			// log and log10 reject zero and negatives and sqrt rejects negatives; the error is
			// returned at the first such element.
			if (a <= 0) {
			    Msg.ErrMsg(337005);
			    return(-99999);
			}
			Root.doubledata[dst] = Math.Log(a);
		    } else if (e == 328) {
			if (a <= 0) {
			    Msg.ErrMsg(337006);
			    return(-99999);
			}
			Root.doubledata[dst] = Math.Log10(a);
		    } else if (e == 329) {
			if (a < 0) {
			    Msg.ErrMsg(337007);
			    return(-99999);
			}
			Root.doubledata[dst] = Math.Sqrt(a);
		    }
		}
	    }
	    
	    RunCopyCTT(Root.cttposition - 2, Root.cttposition);
	    Root.cttposition = Root.cttposition - 1;
	    
	    return(0);
	}
	
	Msg.ErrMsg(337008);
	return(-99999);
}



    /// <summary>
    /// Executes pow(a, b) and distr(a, b), which take a marker plus two operands, and balance(A, b,
    /// c), which takes a marker plus three. Each builds its result in slot cttposition, copies it
    /// into the marker slot and drops the argument slots.
    /// </summary>
    public static int RunFunction36(int e)
{
	
	int i, j, m, c, o, rp, idx;
	int li = 0, lj = 0;
	int maxpos = 0;
	double total, factor, v, maxv;
	long sumr, r;
	
	int ltype = 0, rtype = 0;
	int ld = 0, lfrom0 = 0, lfrom1 = 0, lrows = 0, lcols = 0, lsize = 0, lbegin = 0;
	int rd = 0, rfrom0 = 0, rfrom1 = 0, rrows = 0, rcols = 0, rsize = 0, rbegin = 0;
	int rows = 0, cols = 0;
	
	// pow and distr share these checks: the marker must sit three slots down, and both arguments
	// must be numeric with at most two dimensions.
	if ((e == 361) || (e == 362)) {
	    if (Root.cttposition < 3) {
		Msg.ErrMsg1(338001, RunOpSymbol(e));
		return(-99999);
	    }
	    
	    if (Root.cttvartype[Root.cttposition - 3] != e) {
		Msg.ErrMsg1(338002, RunOpSymbol(e));
		return(-99999);
	    }
	    
	    ltype = Root.cttvartype[Root.cttposition - 2];
	    rtype = Root.cttvartype[Root.cttposition - 1];
	    
	    if ((ltype != 3) && (ltype != 4)) {
		Msg.ErrMsg1(338003, RunOpSymbol(e));
		return(-99999);
	    }
	    
	    if ((rtype != 3) && (rtype != 4)) {
		Msg.ErrMsg1(338004, RunOpSymbol(e));
		return(-99999);
	    }
	    
	    ld = Root.cttdim[Root.cttposition - 2];
	    lfrom0 = Root.cttsubsfrom[Root.cttposition - 2, 0];
	    lfrom1 = Root.cttsubsfrom[Root.cttposition - 2, 1];
	    lrows = Root.cttsubsto[Root.cttposition - 2, 0] - lfrom0;
	    lcols = Root.cttsubsto[Root.cttposition - 2, 1] - lfrom1;
	    lsize = Root.cttarraysz[Root.cttposition - 2, 0];
	    
	    rd = Root.cttdim[Root.cttposition - 1];
	    rfrom0 = Root.cttsubsfrom[Root.cttposition - 1, 0];
	    rfrom1 = Root.cttsubsfrom[Root.cttposition - 1, 1];
	    rrows = Root.cttsubsto[Root.cttposition - 1, 0] - rfrom0;
	    rcols = Root.cttsubsto[Root.cttposition - 1, 1] - rfrom1;
	    rsize = Root.cttarraysz[Root.cttposition - 1, 0];
	    
	    if (ld > 2) {
		Msg.ErrMsg1(338005, RunOpSymbol(e));
		return(-99999);
	    }
	    
	    if (rd > 2) {
		Msg.ErrMsg1(338006, RunOpSymbol(e));
		return(-99999);
	    }
	    
	    // b must be a scalar, a row whose width matches a's (or a has one column), or a column
	    // whose height matches a's (or a has one row). The result takes the larger of each count.
	    if (!(((rrows == 1) && ((lcols == 1) || (lcols == rcols))) || ((rcols == 1) && ((lrows == 1) || (lrows == rrows))) || ((rrows == 1) && (rcols == 1)))) {
		Msg.ErrMsg1(338007, RunOpSymbol(e));
		return(-99999);
	    }
	    
	    rows = Math.Max(lrows, rrows);
	    cols = Math.Max(lcols, rcols);
	    
	    // distr keeps b's type; pow overwrites the type with double below.
	    Root.cttvartype[Root.cttposition] = rtype;
	    
	    Root.cttdim[Root.cttposition] = 2;
	    Root.cttvarndxpos[Root.cttposition] = 0;
	    
	    Root.cttarraysz[Root.cttposition, 0] = rows;
	    Root.cttarraysz[Root.cttposition, 1] = cols;
	    
	    Root.cttsubsfrom[Root.cttposition, 0] = Tools.comVector.parameter[67];
	    for (m = 0; m < rows; m++) {
		Root.subscriptarea[Tools.comVector.parameter[67] + m] = m;
	    }
	    Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + rows;
	    Root.cttsubsto[Root.cttposition, 0] = Tools.comVector.parameter[67];
	    
	    Root.cttsubsfrom[Root.cttposition, 1] = Tools.comVector.parameter[67];
	    for (i = 0; i < cols; i++) {
		Root.subscriptarea[Tools.comVector.parameter[67] + i] = i;
	    }
	    Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + cols;
	    Root.cttsubsto[Root.cttposition, 1] = Tools.comVector.parameter[67];
	    
	    lbegin = Root.cttbeginpos[Root.cttposition - 2];
	    rbegin = Root.cttbeginpos[Root.cttposition - 1];
	}
	
	// pow: element-wise Math.Pow with the same repetition of unit counts, always giving doubles;
	// for example, pow([2, 3], 2) gives [4, 9].
	if (e == 361) {
	    
	    m = GetWorkArea(4, rows, cols);
	    if (m == -99999) {
		return(-99999);
	    }
	    
	    Root.cttvartype[Root.cttposition] = 4;
	    Root.cttbeginpos[Root.cttposition] = m;
	    
	    int rj = 0;
	    lj = 0;
	    for (j = 0; j < cols; j++) {
		if (lcols > 1) {
		    lj = j;
		}
		if (rcols > 1) {
		    rj = j;
		}
		
		c = Root.subscriptarea[lj + lfrom1] * lsize + lbegin;
		rp = Root.subscriptarea[rj + rfrom1] * rsize + rbegin;
		
		int ri = 0;
		li = 0;
		for (i = 0; i < rows; i++) {
		    if (lrows > 1) {
			li = i;
		    }
		    if (rrows > 1) {
			ri = i;
		    }
		    
		    double da, db;
		    if (ltype == 3) {
			da = (double) Root.int64data[Root.subscriptarea[li + lfrom0] + c];
		    } else {
			da = Root.doubledata[Root.subscriptarea[li + lfrom0] + c];
		    }
		    
		    if (rtype == 3) {
			db = (double) Root.int64data[Root.subscriptarea[ri + rfrom0] + rp];
		    } else {
			db = Root.doubledata[Root.subscriptarea[ri + rfrom0] + rp];
		    }
		    
		    Root.doubledata[m + j * rows + i] = Math.Pow(da, db);
		}
	    }
	    
	    RunCopyCTT(Root.cttposition - 3, Root.cttposition);
	    Root.cttposition = Root.cttposition - 2;
	    return(0);
	}
	
	// distr spreads the totals in b over a in proportion to a's values, in storage of b's type.
	if (e == 362) {
	    
	    m = GetWorkArea(rtype, rows, cols);
	    if (m == -99999) {
		return(-99999);
	    }
	    
	    Root.cttbeginpos[Root.cttposition] = m;
	    
	    if (rrows == 1) {
		
		// b is a scalar: every cell becomes a × b / (sum of all of a).
		if (rcols == 1) {
		    
		    total = 0;
		    for (j = 0; j < lcols; j++) {
			c = Root.subscriptarea[j + lfrom1] * lsize + lbegin;
			for (i = 0; i < lrows; i++) {
			    idx = Root.subscriptarea[i + lfrom0] + c;
			    if (ltype == 3) {
				total = Root.int64data[idx] + total;
			    } else {
				total = Root.doubledata[idx] + total;
			    }
			}
		    }
		    
		    rp = Root.subscriptarea[rfrom1] * rsize + rbegin;
		    
		    if (rtype == 3) {
			factor = (double) Root.int64data[Root.subscriptarea[rfrom0] + rp];
		    } else {
			factor = Root.doubledata[Root.subscriptarea[rfrom0] + rp];
		    }
		    
		    // A zero sum is accepted only when the target is also zero; factor then stays 0 and
		    // every share is 0.
		    if (total == 0) {
			if (factor != 0) {
			    Msg.ErrMsg(338008);
			    return(-99999);
			}
		    } else {
			factor = factor / total;
		    }
		    
		    // Integer b: each share is rounded half away from zero, and the rounding shortfall (b
		    // minus the sum of the rounded shares) is added to the share with the largest
		    // magnitude, the first one if tied, so the parts add up to b exactly.
		    lj = 0;
		    o = m;
		    if (rtype == 3) {
			sumr = 0;
			maxv = 0;
			for (j = 0; j < cols; j++) {
			    if (lcols > 1) {
				lj = j;
			    }
			    c = Root.subscriptarea[lj + lfrom1] * lsize + lbegin;
			    li = 0;
			    for (i = 0; i < rows; i++) {
				if (lrows > 1) {
				    li = i;
				}
				idx = Root.subscriptarea[li + lfrom0] + c;
				if (ltype == 3) {
				    v = Root.int64data[idx] * factor;
				} else {
				    v = Root.doubledata[idx] * factor;
				}
				
				if (v > 0) {
				    v = v + 0.5;
				} else {
				    v = v - 0.5;
				}
				
				r = (long) v;
				Root.int64data[i + o] = r;
				sumr = sumr + r;
				
				if (maxv < Math.Abs(v)) {
				    maxv = Math.Abs(v);
				    maxpos = i + o;
				}
			    }
			    o = rows + o;
			}
			
			// For example, a = [1, 1, 1] and b = 10: shares of 3.33 round to 3, 3, 3, and the
			// first gets the missing 1, giving [4, 3, 3].
			Root.int64data[maxpos] = Root.int64data[maxpos] + (Root.int64data[Root.subscriptarea[rfrom0] + rp] - sumr);
		    } else {
			for (j = 0; j < cols; j++) {
			    if (lcols > 1) {
				lj = j;
			    }
			    c = Root.subscriptarea[lj + lfrom1] * lsize + lbegin;
			    li = 0;
			    for (i = 0; i < rows; i++) {
				if (lrows > 1) {
				    li = i;
				}
				idx = Root.subscriptarea[li + lfrom0] + c;
				if (ltype == 3) {
				    v = Root.int64data[idx] * factor;
				} else {
				    v = Root.doubledata[idx] * factor;
				}
				Root.doubledata[o + i] = v;
			    }
			    o = rows + o;
			}
		    }
		    
		    RunCopyCTT(Root.cttposition - 3, Root.cttposition);
		    Root.cttposition = Root.cttposition - 2;
		    return(0);
		}
		
		// b is a row: column j of a (or a's single column) is scaled so it sums to b[j], with the
		// same rounding correction per column for integer b.
		lj = 0;
		o = m;
		for (j = 0; j < cols; j++) {
		    if (lcols > 1) {
			lj = j;
		    }
		    c = Root.subscriptarea[lj + lfrom1] * lsize + lbegin;
		    
		    total = 0;
		    for (i = 0; i < lrows; i++) {
			idx = Root.subscriptarea[i + lfrom0] + c;
			if (ltype == 3) {
			    total = Root.int64data[idx] + total;
			} else {
			    total = Root.doubledata[idx] + total;
			}
		    }
		    
		    rp = Root.subscriptarea[j + rfrom1] * rsize + rbegin;
		    if (rtype == 3) {
			factor = (double) Root.int64data[Root.subscriptarea[rfrom0] + rp];
		    } else {
			factor = Root.doubledata[Root.subscriptarea[rfrom0] + rp];
		    }
		    
		    if (total == 0) {
			if (factor != 0) {
			    Msg.ErrMsg(338009);
			    return(-99999);
			}
		    } else {
			factor = factor / total;
		    }
		    
		    li = 0;
		    if (rtype == 3) {
			sumr = 0;
			maxv = 0;
			for (i = 0; i < rows; i++) {
			    if (lrows > 1) {
				li = i;
			    }
			    idx = Root.subscriptarea[li + lfrom0] + c;
			    if (ltype == 3) {
				v = Root.int64data[idx] * factor;
			    } else {
				v = Root.doubledata[idx] * factor;
			    }
			    
			    if (v > 0) {
				v = v + 0.5;
			    } else {
				v = v - 0.5;
			    }
			    
			    r = (long) v;
			    Root.int64data[i + o] = r;
			    sumr = sumr + r;
			    
			    if (maxv < Math.Abs(v)) {
				maxv = Math.Abs(v);
				maxpos = i + o;
			    }
			}
			
			// The correction uses this column's own target and largest share, since maxv and sumr
			// restart for each column.
			Root.int64data[maxpos] = Root.int64data[maxpos] + (Root.int64data[Root.subscriptarea[rfrom0] + rp] - sumr);
		    } else {
			for (i = 0; i < rows; i++) {
			    if (lrows > 1) {
				li = i;
			    }
			    idx = Root.subscriptarea[li + lfrom0] + c;
			    if (ltype == 3) {
				v = Root.int64data[idx] * factor;
			    } else {
				v = Root.doubledata[idx] * factor;
			    }
			    Root.doubledata[o + i] = v;
			}
		    }
		    
		    o = rows + o;
		}
		
		RunCopyCTT(Root.cttposition - 3, Root.cttposition);
		Root.cttposition = Root.cttposition - 2;
		return(0);
	    }
	    
	    if (rcols != 1) {
		Msg.ErrMsg(338011);
		return(-99999);
	    }
	    
	    // b is a column: row i of a (or a's single row) is scaled so it sums to b[i]; o steps by
	    // rows to walk along the output row.
	    li = 0;
	    for (i = 0; i < rows; i++) {
		if (lrows > 1) {
		    li = i;
		}
		
		total = 0;
		lj = 0;
		for (j = 0; j < cols; j++) {
		    if (lcols > 1) {
			lj = j;
		    }
		    c = Root.subscriptarea[lj + lfrom1] * lsize + lbegin;
		    idx = Root.subscriptarea[lfrom0 + li] + c;
		    if (ltype == 3) {
			total = Root.int64data[idx] + total;
		    } else {
			total = Root.doubledata[idx] + total;
		    }
		}
		
		rp = Root.subscriptarea[rfrom1] * rsize + rbegin;
		if (rtype == 3) {
		    factor = (double) Root.int64data[Root.subscriptarea[rfrom0 + i] + rp];
		} else {
		    factor = Root.doubledata[Root.subscriptarea[rfrom0 + i] + rp];
		}
		
		if (total == 0) {
		    if (factor != 0) {
			Msg.ErrMsg(338010);
			return(-99999);
		    }
		} else {
		    factor = factor / total;
		}
		
		lj = 0;
		o = m + i;
		if (rtype == 3) {
		    sumr = 0;
		    maxv = 0;
		    for (j = 0; j < cols; j++) {
			if (lcols > 1) {
			    lj = j;
			}
			c = Root.subscriptarea[lj + lfrom1] * lsize + lbegin;
			idx = Root.subscriptarea[lfrom0 + li] + c;
			if (ltype == 3) {
			    v = Root.int64data[idx] * factor;
			} else {
			    v = Root.doubledata[idx] * factor;
			}
			
			if (v > 0) {
			    v = v + 0.5;
			} else {
			    v = v - 0.5;
			}
			
			r = (long) v;
			Root.int64data[o] = r;
			sumr = sumr + r;
			
			if (maxv < Math.Abs(v)) {
			    maxv = Math.Abs(v);
			    maxpos = o;
			}
			o = rows + o;
		    }
		    
		    // Same exact-sum correction, applied per row.
		    Root.int64data[maxpos] = Root.int64data[maxpos] + (Root.int64data[Root.subscriptarea[rfrom0 + i] + rp] - sumr);
		} else {
		    for (j = 0; j < cols; j++) {
			if (lcols > 1) {
			    lj = j;
			}
			c = Root.subscriptarea[lj + lfrom1] * lsize + lbegin;
			idx = Root.subscriptarea[lfrom0 + li] + c;
			if (ltype == 3) {
			    v = Root.int64data[idx] * factor;
			} else {
			    v = Root.doubledata[idx] * factor;
			}
			Root.doubledata[o] = v;
			o = rows + o;
		    }
		}
	    }
	    
	    RunCopyCTT(Root.cttposition - 3, Root.cttposition);
	    Root.cttposition = Root.cttposition - 2;
	    return(0);
	}
	
	if (e != 363) {
	    Msg.ErrMsg(338011);
	    return(-99999);
	}
	
	// balance(A, b, c) adjusts the two-dimensional A toward row totals b and column totals c. The
	// result is a double array, or an integer one when b and c are both integers.
	if (Root.cttposition < 4) {
	    Msg.ErrMsg(338012);
	    return(-99999);
	}
	
	if (Root.cttvartype[Root.cttposition - 4] != 363) {
	    Msg.ErrMsg(338013);
	    return(-99999);
	}
	
	int atype = Root.cttvartype[Root.cttposition - 3];
	int btype = Root.cttvartype[Root.cttposition - 2];
	int ctype = Root.cttvartype[Root.cttposition - 1];
	
	if ((atype != 3) && (atype != 4)) {
	    Msg.ErrMsg(338014);
	    return(-99999);
	}
	
	if ((btype != 3) && (btype != 4)) {
	    Msg.ErrMsg(338015);
	    return(-99999);
	}
	
	if ((ctype != 3) && (ctype != 4)) {
	    Msg.ErrMsg(338016);
	    return(-99999);
	}
	
	int adim = Root.cttdim[Root.cttposition - 3];
	int afrom0 = Root.cttsubsfrom[Root.cttposition - 3, 0];
	int afrom1 = Root.cttsubsfrom[Root.cttposition - 3, 1];
	int nrows = Root.cttsubsto[Root.cttposition - 3, 0] - afrom0;
	int ncols = Root.cttsubsto[Root.cttposition - 3, 1] - afrom1;
	int asize = Root.cttarraysz[Root.cttposition - 3, 0];
	
	int bdim = Root.cttdim[Root.cttposition - 2];
	int bfrom0 = Root.cttsubsfrom[Root.cttposition - 2, 0];
	int bfrom1 = Root.cttsubsfrom[Root.cttposition - 2, 1];
	int brows = Root.cttsubsto[Root.cttposition - 2, 0] - bfrom0;
	int bcols = Root.cttsubsto[Root.cttposition - 2, 1] - bfrom1;
	int bsize = Root.cttarraysz[Root.cttposition - 2, 0];
	
	int cdim = Root.cttdim[Root.cttposition - 1];
	int cfrom0 = Root.cttsubsfrom[Root.cttposition - 1, 0];
	int cfrom1 = Root.cttsubsfrom[Root.cttposition - 1, 1];
	int crows = Root.cttsubsto[Root.cttposition - 1, 0] - cfrom0;
	int ccols = Root.cttsubsto[Root.cttposition - 1, 1] - cfrom1;
	int csize = Root.cttarraysz[Root.cttposition - 1, 0];
	
	if (adim != 2) {
	    Msg.ErrMsg(338017);
	    return(-99999);
	}
	
	if ((bdim != 1) && (bdim != 2)) {
	    Msg.ErrMsg(338018);
	    return(-99999);
	}
	
	if ((cdim != 1) && (cdim != 2)) {
	    Msg.ErrMsg(338019);
	    return(-99999);
	}
	
	// b must be a column with one entry per row of A, and c a row with one entry per column.
	if (!((nrows == brows) && (bcols == 1) && (ncols == ccols) && (crows == 1))) {
	    Msg.ErrMsg(338020);
	    return(-99999);
	}
	
	int abegin = Root.cttbeginpos[Root.cttposition - 3];
	int bbegin = Root.cttbeginpos[Root.cttposition - 2];
	int cbegin = Root.cttbeginpos[Root.cttposition - 1];
	
	// Totals of b (its first selected column only) and of c.
	double totalRows = 0;
	int bcol = Root.subscriptarea[bfrom1] * bsize + bbegin;
	for (i = 0; i < brows; i++) {
	    idx = Root.subscriptarea[i + bfrom0] + bcol;
	    if (btype == 3) {
		totalRows = Root.int64data[idx] + totalRows;
	    } else {
		totalRows = Root.doubledata[idx] + totalRows;
	    }
	}
	
	double totalCols = 0;
	int crow = Root.subscriptarea[cfrom0];
	for (j = 0; j < ccols; j++) {
	    c = Root.subscriptarea[j + cfrom1] * csize + cbegin;
	    if (ctype == 3) {
		totalCols = Root.int64data[c + crow] + totalCols;
	    } else {
		totalCols = Root.doubledata[c + crow] + totalCols;
	    }
	}
	
	// The two totals must agree within an absolute 0.0001, otherwise no adjustment can meet both.
	if (Math.Abs(totalRows - totalCols) > 0.0001) {
	    Msg.ErrMsg(338021);
	    return(-99999);
	}
	
	// Workspace: an mm × (mm + 2) double block in column order with stride mm, where mm = nrows +
	// ncols. Column mm + 1 (xcol) holds the right-hand side, and columns from nrows onward first
	// hold A.
	int mm = ncols + nrows;
	int width = mm + 2;
	int w = GetWorkArea(4, mm, width);
	if (w == -99999) {
	    return(-99999);
	}
	
	int xcol = w + (mm + 1) * mm;
	
	// Compacts rows: each row with a nonzero target b_i is copied into the next compact row nr of
	// columns nrows onward, with b_i placed in xcol. Rows with a zero target are dropped.
	int nr = 0;
	for (i = 0; i < nrows; i++) {
	    idx = Root.subscriptarea[bfrom0 + i] + bcol;
	    v = (btype == 3) ? Root.int64data[idx] : Root.doubledata[idx];
	    int arow = Root.subscriptarea[afrom0 + i];
	    if (v != 0) {
		Root.doubledata[xcol + nr] = v;
		for (j = 0; j < ncols; j++) {
		    c = Root.subscriptarea[j + afrom1] * asize + abegin;
		    if (atype == 3) {
			Root.doubledata[mm * nrows + nr + w + j * mm] = Root.int64data[arow + c];
		    } else {
			Root.doubledata[mm * nrows + nr + w + j * mm] = Root.doubledata[arow + c];
		    }
		}
		nr = nr + 1;
	    }
	}
	
	// Compacts columns the same way: a column j with nonzero target moves to column nr + nd. The
	// destination never lies after the source (nr ≤ nrows and nd ≤ j), so the in-place copy never
	// overwrites a column still to be read.
	int nd = 0;
	for (j = 0; j < ncols; j++) {
	    c = Root.subscriptarea[j + cfrom1] * csize + cbegin;
	    idx = Root.subscriptarea[cfrom0] + c;
	    v = (ctype == 3) ? Root.int64data[idx] : Root.doubledata[idx];
	    if (v != 0) {
		Root.doubledata[xcol + nd + nr] = v;
		for (i = 0; i < nr; i++) {
		    Root.doubledata[(nr + nd) * mm + w + i] = Root.doubledata[(nrows + j) * mm + w + i];
		}
		nd = nd + 1;
	    }
	}
	
	// Row sums of the compact matrix go into column nr - 1. A missing column or a zero sum fails,
	// because the scaling below divides by these sums.
	for (i = 0; i < nr; i++) {
	    total = 0;
	    if (nd <= 0) {
		Msg.ErrMsg(338022);
		return(-99999);
	    }
	    for (j = 0; j < nd; j++) {
		total = Root.doubledata[(nr + j) * mm + w + i] + total;
	    }
	    if (total == 0) {
		Msg.ErrMsg(338022);
		return(-99999);
	    }
	    Root.doubledata[(nr - 1) * mm + w + i] = total;
	}
	
	// Column sums go into row nr of each compact column, with the same failure rule.
	for (j = 0; j < nd; j++) {
	    c = (nr + j) * mm + w;
	    total = 0;
	    if (nr <= 0) {
		Msg.ErrMsg(338023);
		return(-99999);
	    }
	    for (i = 0; i < nr; i++) {
		total = Root.doubledata[c + i] + total;
	    }
	    if (total == 0) {
		Msg.ErrMsg(338023);
		return(-99999);
	    }
	    Root.doubledata[c + nr] = total;
	}
	
	double rowTotal, rowSum, colTotal, colSum, x, g1, g2, gg;
	
	// For each cell, g1 scales x to its row target and g2 to its column target. The cell becomes
	// the weight g1²·g2² / (g1² + g2²), and its mirror position (row nr + j, column i) stores 1/g1
	// + 1/g2. For example, g1 = g2 = 4 gives weight 8 and 0.5, whose product 4 is the common
	// value.
	for (i = 0; i < nr; i++) {
	    rowTotal = Root.doubledata[xcol + i];
	    rowSum = Root.doubledata[(nr - 1) * mm + w + i];
	    for (j = 0; j < nd; j++) {
		colTotal = Root.doubledata[xcol + nr + j];
		idx = (nr + j) * mm + w + i;
		colSum = Root.doubledata[(nr + j) * mm + w + nr];
		x = Root.doubledata[idx];
		g1 = x / rowSum * rowTotal;
		g2 = x / colSum * colTotal;
		o = w + i * mm + nr + j;
		if ((g1 != 0) && (g2 != 0)) {
		    gg = g1 * g1;
		    Root.doubledata[idx] = gg * g2 * g2 / (g2 * g2 + gg);
		    Root.doubledata[o] = 1 / g2 + 1 / g1;
		} else {
		    Root.doubledata[idx] = 0;
		    Root.doubledata[o] = 0;
		}
	    }
	}
	
	// Subtracts from each row target, and below from each column target, the sum of weight × (1/g1
	// + 1/g2) over its cells, leaving the residual that the corrections must absorb.
	for (i = 0; i < nr; i++) {
	    total = 0;
	    for (j = 0; j < nd; j++) {
		total = Root.doubledata[w + i * mm + nr + j] * Root.doubledata[(nr + j) * mm + w + i] + total;
	    }
	    Root.doubledata[xcol + i] = Root.doubledata[xcol + i] - total;
	}
	
	for (j = 0; j < nd; j++) {
	    total = 0;
	    for (i = 0; i < nr; i++) {
		total = Root.doubledata[w + i * mm + nr + j] * Root.doubledata[(nr + j) * mm + w + i] + total;
	    }
	    Root.doubledata[xcol + nr + j] = Root.doubledata[xcol + nr + j] - total;
	}
	
	// Builds a symmetric coefficient matrix in the leading (nr + nd) block: each row unknown's
	// diagonal is its row sum of weights, and the weights fill the off-diagonal blocks.
	for (i = 0; i < nr; i++) {
	    for (j = 0; j < nr; j++) {
		Root.doubledata[w + i + j * mm] = 0;
	    }
	    total = 0;
	    for (j = 0; j < nd; j++) {
		total = Root.doubledata[(nr + j) * mm + w + i] + total;
	    }
	    Root.doubledata[w + i * (mm + 1)] = total;
	}
	
	// Mirrors the weights into the lower-left block, replacing the 1/g1 + 1/g2 values already used
	// above.
	for (j = 0; j < nd; j++) {
	    for (i = 0; i < nr; i++) {
		Root.doubledata[w + nr + j + i * mm] = Root.doubledata[(nr + j) * mm + w + i];
	    }
	}
	
	// Each column unknown's diagonal is its column sum of weights, and the rest of that block is
	// zero.
	for (j = 0; j < nd; j++) {
	    c = (nr + j) * mm + w;
	    for (i = 0; i < nd; i++) {
		Root.doubledata[i + c + nr] = 0;
	    }
	    total = 0;
	    for (i = 0; i < nr; i++) {
		total = Root.doubledata[i + c] + total;
	    }
	    Root.doubledata[j + c + nr] = total;
	}
	
	// The block times a vector of +1 for every row unknown and -1 for every column unknown is
	// zero, because each diagonal equals the sum of its off-diagonal weights, so the block is
	// singular. The last unknown is dropped and later fixed at 0, leaving psize = nr + nd - 1
	// equations.
	int psize = nr + nd - 1;
	
	int[] pos_hat = new int[psize];
	for (i = 0; i < psize; i++) {
	    pos_hat[i] = i;
	}
	
	// Inverts the leading psize block in place with the same Gauss-Jordan steps and pivot
	// bookkeeping as inverse() in RunFunction30.
	int pivot = 0;
	for (j = 0; j < psize; j++) {
	    int colBase = w + j * mm;
	    double max = 0;
	    for (i = j; i < psize; i++) {
		v = Root.doubledata[colBase + i];
		if (max < Math.Abs(v)) {
		    pivot = i;
		    max = Math.Abs(v);
		}
	    }
	    
	    if (max == 0) {
		Msg.ErrMsg(338024);
		return(-99999);
	    }
	    
	    double scale = 1 / Root.doubledata[colBase + pivot];
	    Root.doubledata[colBase + pivot] = 1;
	    
	    i = pos_hat[j];
	    pos_hat[j] = pos_hat[pivot];
	    pos_hat[pivot] = i;
	    
	    for (c = 0; c < psize; c++) {
		int a = w + c * mm + j;
		double tmp = Root.doubledata[a + pivot - j];
		Root.doubledata[a + pivot - j] = Root.doubledata[a];
		Root.doubledata[a] = scale * tmp;
	    }
	    
	    for (i = 0; i < psize; i++) {
		if (i != j) {
		    double f = Root.doubledata[colBase + i];
		    Root.doubledata[colBase + i] = 0;
		    if (f != 0) {
			for (c = 0; c < psize; c++) {
			    int a = w + c * mm + i;
			    Root.doubledata[a] = Root.doubledata[a] - Root.doubledata[a + j - i] * f;
			}
		    }
		}
	    }
	}
	
	for (c = 0; c < psize; c++) {
	    if (pos_hat[c] != c) {
		int found = -1;
		for (int t = c; t < psize; t++) {
		    if (pos_hat[t] == c) {
			for (i = 0; i < psize; i++) {
			    double tmp = Root.doubledata[w + c * mm + i];
			    Root.doubledata[w + c * mm + i] = Root.doubledata[w + t * mm + i];
			    Root.doubledata[w + t * mm + i] = tmp;
			}
			found = psize;
			pos_hat[t] = pos_hat[c];
		    }
		}
		
		if (found < 0) {
		    Msg.ErrMsg(338025);
		    return(-99999);
		}
	    }
	}
	
	// Multiplies the inverse by the residuals in xcol. The solution goes to column 0, rows
	// 0..psize-1, and entry psize is set to 0 for the dropped unknown.
	for (i = 0; i < psize; i++) {
	    total = 0;
	    for (j = 0; j < psize; j++) {
		total = Root.doubledata[xcol + j] * Root.doubledata[w + i + j * mm] + total;
	    }
	    Root.doubledata[w + i] = total;
	}
	
	Root.doubledata[psize + w] = 0;
	
	// Re-expands to the full nrows × ncols layout. Rows or columns with a zero target get
	// correction 0 and zeroed cells; the others take their correction from the compact solution in
	// order. Targets are kept in column mm.
	for (j = 0; j < mm; j++) {
	    Root.doubledata[xcol + j] = 0;
	}
	
	int k = w;
	for (i = 0; i < nrows; i++) {
	    idx = Root.subscriptarea[bfrom0 + i] + bcol;
	    v = (btype == 3) ? Root.int64data[idx] : Root.doubledata[idx];
	    Root.doubledata[w + mm * mm + i] = v;
	    if (v != 0) {
		Root.doubledata[xcol + i] = Root.doubledata[k];
		k = k + 1;
	    }
	    
	    int arow = Root.subscriptarea[afrom0 + i];
	    for (j = 0; j < ncols; j++) {
		c = Root.subscriptarea[j + afrom1] * asize + abegin;
		idx = mm * nrows + w + i + j * mm;
		if (v == 0) {
		    Root.doubledata[idx] = 0;
		} else if (atype == 3) {
		    Root.doubledata[idx] = Root.int64data[arow + c];
		} else {
		    Root.doubledata[idx] = Root.doubledata[arow + c];
		}
	    }
	}
	
	// Column corrections start at index nr of the solution, so the last kept column reads the 0
	// written for the dropped unknown.
	k = 0;
	for (j = 0; j < ncols; j++) {
	    c = Root.subscriptarea[j + cfrom1] * csize + cbegin;
	    idx = Root.subscriptarea[cfrom0] + c;
	    v = (ctype == 3) ? Root.int64data[idx] : Root.doubledata[idx];
	    Root.doubledata[nrows + mm * mm + w + j] = v;
	    if (v != 0) {
		Root.doubledata[xcol + j + nrows] = Root.doubledata[nr + w + k];
		k = k + 1;
	    } else {
		for (i = 0; i < nrows; i++) {
		    Root.doubledata[mm * nrows + w + j * mm + i] = 0;
		}
	    }
	}
	
	// Row sums go into column nrows - 1 and column sums into row nrows of each column. The weights
	// are then recomputed on the full layout, where a zero sum gives a zero weight instead of a
	// division.
	int rowsumcol = w + (nrows - 1) * mm;
	for (i = 0; i < nrows; i++) {
	    total = 0;
	    for (j = 0; j < ncols; j++) {
		total = Root.doubledata[mm * nrows + w + i + j * mm] + total;
	    }
	    Root.doubledata[rowsumcol + i] = total;
	}
	
	for (j = 0; j < ncols; j++) {
	    c = mm * nrows + w + j * mm;
	    total = 0;
	    for (i = 0; i < nrows; i++) {
		total = Root.doubledata[i + c] + total;
	    }
	    Root.doubledata[c + nrows] = total;
	}
	
	for (i = 0; i < nrows; i++) {
	    rowTotal = Root.doubledata[w + mm * mm + i];
	    rowSum = Root.doubledata[rowsumcol + i];
	    for (j = 0; j < ncols; j++) {
		colTotal = Root.doubledata[nrows + w + mm * mm + j];
		idx = mm * nrows + w + i + j * mm;
		colSum = Root.doubledata[idx + nrows - i];
		x = Root.doubledata[idx];
		g2 = 0;
		g1 = 0;
		if (rowSum != 0) {
		    g1 = x / rowSum * rowTotal;
		}
		if (colSum != 0) {
		    g2 = x / colSum * colTotal;
		}
		o = w + nrows + i * mm + j;
		if ((g1 != 0) && (g2 != 0)) {
		    gg = g1 * g1;
		    Root.doubledata[idx] = gg * g2 * g2 / (g2 * g2 + gg);
		    Root.doubledata[o] = 1 / g2 + 1 / g1;
		} else {
		    Root.doubledata[idx] = 0;
		    Root.doubledata[o] = 0;
		}
	    }
	}
	
	// Final cell = weight × (row correction + column correction + 1/g1 + 1/g2); with both
	// corrections zero this reproduces the value from the example above.
	for (j = 0; j < ncols; j++) {
	    for (i = 0; i < nrows; i++) {
		g1 = Root.doubledata[w + nrows + j + i * mm];
		g2 = Root.doubledata[xcol + i] + Root.doubledata[xcol + nrows + j];
		Root.doubledata[w + j * mm + i] = Root.doubledata[mm * nrows + w + j * mm + i] * (g2 + g1);
	    }
	}
	
	// The double result uses stride mm and width mm + 2 as its sizes, but fresh identity
	// subscripts select only the first nrows × ncols block.
	Root.cttvartype[Root.cttposition] = 4;
	Root.cttdim[Root.cttposition] = 2;
	Root.cttbeginpos[Root.cttposition] = w;
	Root.cttvarndxpos[Root.cttposition] = 0;
	Root.cttarraysz[Root.cttposition, 0] = mm;
	Root.cttarraysz[Root.cttposition, 1] = width;
	
	Root.cttsubsfrom[Root.cttposition, 0] = Tools.comVector.parameter[67];
	for (i = 0; i < nrows; i++) {
	    Root.subscriptarea[Tools.comVector.parameter[67] + i] = i;
	}
	Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + nrows;
	Root.cttsubsto[Root.cttposition, 0] = Tools.comVector.parameter[67];
	
	Root.cttsubsfrom[Root.cttposition, 1] = Tools.comVector.parameter[67];
	for (j = 0; j < ncols; j++) {
	    Root.subscriptarea[Tools.comVector.parameter[67] + j] = j;
	}
	Tools.comVector.parameter[67] = Tools.comVector.parameter[67] + ncols;
	Root.cttsubsto[Root.cttposition, 1] = Tools.comVector.parameter[67];
	
	// When b and c are both integers, the double result is rounded half away from zero into an
	// integer block of stride nrows + 2 and repaired so its sums hit the targets. Column ncols
	// holds the row targets, row nrows the column targets, row nrows + 1 each column's excess and
	// column ncols + 1 each row's excess.
	if ((btype != 4) && (ctype != 4)) {
	    int istride = nrows + 2;
	    int iwidth = ncols + 2;
	    
	    int ib = GetWorkArea(3, istride, iwidth);
	    if (ib == -99999) {
		return(-99999);
	    }
	    
	    for (j = 0; j < ncols; j++) {
		for (i = 0; i < nrows; i++) {
		    v = Root.doubledata[w + j * mm + i];
		    if (v > 0) {
			v = v + 0.5;
		    } else {
			v = v - 0.5;
		    }
		    Root.int64data[ib + j * istride + i] = (long) v;
		}
	    }
	    
	    int rowt = ib + istride * ncols;
	    for (i = 0; i < brows; i++) {
		Root.int64data[rowt + i] = Root.int64data[Root.subscriptarea[bfrom0 + i] + bcol];
	    }
	    
	    for (j = 0; j < ccols; j++) {
		c = Root.subscriptarea[j + cfrom1] * csize + cbegin;
		Root.int64data[ib + nrows + j * istride] = Root.int64data[Root.subscriptarea[cfrom0] + c];
	    }
	    
	    int crit = 10000;
	    int[] order = new int[Math.Max(nrows, ncols)];
	    int diffrow = (ncols + 1) * istride + ib;
	    int pass = 0;
	    int diff, lim, cnt, step, sel = -1, moved;
	    int pos1 = 0, pos2 = 0;
	    long best, best2, sum, cell;
	    bool skip;
	    
	    // Three passes with tolerance crit of 1000, 100 and 10: a cell may absorb a change d only
	    // when its magnitude is at least |d| × crit, so large cells are adjusted first and smaller
	    // ones only in later passes.
	    do {
		crit = crit / 10;
		if (Tools.comVector.parameter[5] == 363) {
		    Tools.PutNL("*Adjustment criteria<" + crit + ">");
		}
		
		for (j = 0; j < ncols; j++) {
		    c = ib + j * istride;
		    sum = 0;
		    for (i = 0; i < nrows; i++) {
			sum = sum + Root.int64data[c + i];
		    }
		    Root.int64data[nrows + 1 + c] = sum - Root.int64data[c + nrows];
		}
		
		if (Tools.comVector.parameter[5] == 363) {
		    Tools.PutNL("Adjustment phase 1");
		}
		
		// Phase 1, for each column with an excess: up to min(|excess|, 20) cells are chosen,
		// largest magnitude first, by a partial selection sort in order. The column is skipped
		// when it has fewer nonzero cells than that.
		for (j = 0; j < ncols; j++) {
		    c = ib + j * istride;
		    diff = (int) Root.int64data[c + nrows + 1];
		    if (diff != 0) {
			lim = Math.Abs(diff);
			if (lim > 20) {
			    lim = 20;
			}
			
			for (i = 0; i < nrows; i++) {
			    order[i] = i;
			}
			
			skip = false;
			k = 0;
			do {
			    sel = -1;
			    best = 0;
			    if (k >= nrows) {
				skip = true;
				break;
			    }
			    for (i = k; i < nrows; i++) {
				cell = Math.Abs(Root.int64data[order[i] + c]);
				if (cell > best) {
				    sel = i;
				    best = cell;
				}
			    }
			    if (sel < 0) {
				skip = true;
				break;
			    }
			    i = order[k];
			    order[k] = order[sel];
			    order[sel] = i;
			    k = k + 1;
			} while (k < lim);
			
			// The step is excess / count, at least ±1, and count shrinks to the number of leading
			// cells still at least |step × crit| until it is stable. The guard above ensures the
			// largest cell passes, so count never reaches 0. The other chosen cells lose one step
			// each and the largest takes the remainder.
			if (!skip && (sel >= 0) && (Math.Abs(Root.int64data[order[0] + c]) >= Math.Abs(diff * crit))) {
			    cnt = lim;
			    for (;;) {
				step = diff / cnt;
				if (step == 0) {
				    step = 1;
				    if (diff < 0) {
					step = -1;
				    }
				}
				i = 0;
				int stepc = step * crit;
				while ((i < cnt) && (Math.Abs(Root.int64data[order[i] + c]) >= Math.Abs(stepc))) {
				    i = i + 1;
				}
				if (i >= cnt) {
				    break;
				}
				cnt = i;
			    }
			    
			    // For example, excess 3 over cells 500, 300, 200 at crit 10 gives step 1 and cells
			    // 499, 299, 199.
			    for (i = cnt - 1; i > 0; i--) {
				Root.int64data[order[i] + c] = Root.int64data[order[i] + c] - step;
				Root.int64data[c + nrows + 1] = Root.int64data[c + nrows + 1] - step;
				diff = diff - step;
			    }
			    
			    Root.int64data[order[0] + c] = Root.int64data[order[0] + c] - diff;
			}
		    }
		}
		
		// Row excesses are recomputed after the column changes.
		for (i = 0; i < nrows; i++) {
		    sum = 0;
		    for (j = 0; j < ncols; j++) {
			sum = sum + Root.int64data[ib + i + j * istride];
		    }
		    Root.int64data[diffrow + i] = sum - Root.int64data[rowt + i];
		}
		
		if (Tools.comVector.parameter[5] == 363) {
		    Tools.PutNL("Adjustment phase 2");
		}
		
		// Phase 2 repeats the same procedure along each row, using the row excesses.
		for (i = 0; i < nrows; i++) {
		    diff = (int) Root.int64data[diffrow + i];
		    if (diff != 0) {
			lim = Math.Abs(diff);
			if (lim > 20) {
			    lim = 20;
			}
			
			for (j = 0; j < ncols; j++) {
			    order[j] = j;
			}
			
			skip = false;
			k = 0;
			do {
			    sel = -1;
			    best = 0;
			    if (k >= ncols) {
				skip = true;
				break;
			    }
			    for (j = k; j < ncols; j++) {
				cell = Math.Abs(Root.int64data[order[j] * istride + i + ib]);
				if (cell > best) {
				    sel = j;
				    best = cell;
				}
			    }
			    if (sel < 0) {
				skip = true;
				break;
			    }
			    j = order[k];
			    order[k] = order[sel];
			    order[sel] = j;
			    k = k + 1;
			} while (k < lim);
			
			if (!skip && (sel >= 0) && (Math.Abs(Root.int64data[order[0] * istride + i + ib]) >= Math.Abs(diff * crit))) {
			    cnt = lim;
			    for (;;) {
				step = diff / cnt;
				if (step == 0) {
				    step = 1;
				    if (diff < 0) {
					step = -1;
				    }
				}
				j = 0;
				int stepc = step * crit;
				while ((j < cnt) && (Math.Abs(Root.int64data[order[j] * istride + i + ib]) >= Math.Abs(stepc))) {
				    j = j + 1;
				}
				if (j >= cnt) {
				    break;
				}
				cnt = j;
			    }
			    
			    for (j = cnt - 1; j > 0; j--) {
				Root.int64data[order[j] * istride + i + ib] = Root.int64data[order[j] * istride + i + ib] - step;
				Root.int64data[diffrow + i] = Root.int64data[diffrow + i] - step;
				diff = diff - step;
			    }
			    
			    Root.int64data[order[0] * istride + i + ib] = Root.int64data[order[0] * istride + i + ib] - diff;
			}
		    }
		}
		
		// Both excess vectors are refreshed before phase 3.
		for (j = 0; j < ncols; j++) {
		    c = ib + j * istride;
		    sum = 0;
		    for (i = 0; i < nrows; i++) {
			sum = sum + Root.int64data[c + i];
		    }
		    Root.int64data[c + nrows + 1] = sum - Root.int64data[c + nrows];
		}
		
		for (i = 0; i < nrows; i++) {
		    sum = 0;
		    for (j = 0; j < ncols; j++) {
			sum = sum + Root.int64data[ib + i + j * istride];
		    }
		    Root.int64data[diffrow + i] = sum - Root.int64data[rowt + i];
		}
		
		if (Tools.comVector.parameter[5] == 363) {
		    Tools.PutNL("Adjustment phase 3");
		}
		
		// Phase 3 fixes columns without disturbing balanced rows. In each row whose excess is 0,
		// one unit moves from its largest cell in a column with positive excess to its largest
		// cell in a column with negative excess, keeping the row total. Every move brings two
		// column excesses one step closer to 0, so the loop ends.
		do {
		    moved = 0;
		    for (i = 0; i < nrows; i++) {
			if (Root.int64data[diffrow + i] == 0) {
			    best = 0;
			    best2 = 0;
			    if (0 < ncols) {
				for (j = 0; j < ncols; j++) {
				    idx = ib + i + j * istride;
				    long coldiff = Root.int64data[ib + j * istride + nrows + 1];
				    if (coldiff > 0) {
					if (best < Math.Abs(Root.int64data[idx])) {
					    best = Math.Abs(Root.int64data[idx]);
					    pos1 = j;
					}
				    } else if ((coldiff < 0) && (best2 < Math.Abs(Root.int64data[idx]))) {
					best2 = Math.Abs(Root.int64data[idx]);
					pos2 = j;
				    }
				}
				
				if ((best > 0) && (best2 > 0)) {
				    idx = ib + pos1 * istride + i;
				    Root.int64data[idx] = Root.int64data[idx] - 1;
				    idx = nrows + pos1 * istride + ib + 1;
				    Root.int64data[idx] = Root.int64data[idx] - 1;
				    idx = ib + pos2 * istride + i;
				    Root.int64data[idx] = Root.int64data[idx] + 1;
				    idx = nrows + pos2 * istride + ib + 1;
				    Root.int64data[idx] = Root.int64data[idx] + 1;
				    moved = moved + 1;
				}
			    }
			}
		    }
		    
		    if (Tools.comVector.parameter[5] == 363) {
			Tools.PutNL("Adj-count<" + moved + ">");
		    }
		} while (moved > 0);
		
		pass = pass + 1;
	    } while (pass < 3);
	    
	    if (Tools.comVector.parameter[5] == 363) {
		Tools.PutNL("Adjustment phase Epilogue");
	    }
	    
	    // Any column, and then any row, whose integer sum still misses its target is printed after
	    // a single warning, as its 1-based index and remaining excess.
	    int warned = 0;
	    for (j = 0; j < ncols; j++) {
		c = ib + j * istride;
		sum = 0;
		for (i = 0; i < nrows; i++) {
		    sum = sum + Root.int64data[c + i];
		}
		sum = sum - Root.int64data[c + nrows];
		if (sum != 0) {
		    if (warned == 0) {
			warned = 1;
			Msg.Warning(338026);
		    }
		    Tools.PutNL(String.Format("{0,10}{1,10}", j + 1, sum));
		}
	    }
	    
	    warned = 0;
	    for (i = 0; i < nrows; i++) {
		sum = 0;
		for (j = 0; j < ncols; j++) {
		    sum = sum + Root.int64data[ib + i + j * istride];
		}
		sum = sum - Root.int64data[rowt + i];
		if (sum != 0) {
		    if (warned == 0) {
			warned = 1;
			Msg.Warning(338027);
		    }
		    Tools.PutNL(String.Format("{0,10}{1,10}", i + 1, sum));
		}
	    }
	    
	    // The integer result keeps the selection set up for the double result but uses the integer
	    // block's base and sizes.
	    Root.cttvartype[Root.cttposition] = 3;
	    Root.cttbeginpos[Root.cttposition] = ib;
	    Root.cttarraysz[Root.cttposition, 0] = istride;
	    Root.cttarraysz[Root.cttposition, 1] = iwidth;
	    
	    RunCopyCTT(Root.cttposition - 4, Root.cttposition);
	    Root.cttposition = Root.cttposition - 3;
	    return(0);
	}
	
	// Targets that are not both integers: the double result is returned as built.
	RunCopyCTT(Root.cttposition - 4, Root.cttposition);
	Root.cttposition = Root.cttposition - 3;
	return(0);
}
}

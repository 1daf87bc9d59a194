/*
 * Evaluates arithmetic text made of unsigned decimal numbers, the operators * / + - and
 * parentheses, giving a decimal or a floored int. convertRPN turns the infix text into a
 * space-separated postfix string with a shunting-yard pass. Evaluate and EvaluateInteger then walk
 * that string on an operand stack. Every operator lookup goes through the static c_operator table,
 * which holds precedence, associativity and the computation. Conversion errors are logged with
 * Debug.LogError unless isNoErrorOut is set, and rejected syntax yields 0.
 */
using System.Globalization;
using UnityEngine;

namespace Samurai
{
	public class cEvaluateCaliculator
	{
		delegate decimal dOperatorIntProc(decimal a, decimal b);

		// オペレータ管理クラス
		private class cOperator
		{
			public char code;
			/// <summary>
			/// Higher binds tighter: in c_operator, * and / use 2 while + and - use 1.
			/// </summary>
			public int preced; // 演算優先順位   大きい方が高い
			public bool left; // 左結合性か
			public dOperatorProc proc;
			
			// 固定長初期化引数を指定し、動的初期化を防ぐ
			public cOperator(char _code, int _preced, bool _left, dOperatorProc _proc)
			{
				code = _code;
				preced = _preced;
				left = _left;
				proc = _proc;
			}
		}

		// オペレータ定義
		private static readonly cOperator[] c_operator =
		{
			new cOperator('*', 2, true, (a, b) => a * b),
			new cOperator('/', 2, true, (a, b) => a / b),
			new cOperator('+', 1, true, (a, b) => a + b),
			new cOperator('-', 1, true, (a, b) => a - b),
		};

		delegate decimal dOperatorProc(decimal a, decimal b);

		public bool isNoErrorOut { get; set; } // データエラー出力を行わない

		private int getOpPreced(char c)	// オペレータの演算優先順位を返す
		{
			foreach (cOperator pOp in c_operator)
			{
				if (pOp.code == c)
				{
					return pOp.preced;
				}
			}
			// Non-operators such as '(' get 0 here, and so does any character not in c_operator.
			return 0;
		}

		private bool getOpLeftAssoc(char c)	// 左結合性を返す
		{
			foreach (cOperator pOp in c_operator)
			{
				if (pOp.code == c)
				{
					return pOp.left;
				}
			}
			return false ;
		}
		private bool isOperator(char c)	// 識別子が演算子かを返す
		{
			foreach (cOperator pOp in c_operator)
			{
				if (pOp.code == c)
				{
					return true;
				}
			}
			return false;
		}
		private bool isIdent(char c)	// 文字が識別子かどうかを返す
		{
			// Digits and dots are collected as one number token, so 12.5 passes through whole; a
			// letter or any other sign falls through to the unknown-token error.
			return ('0' <= c) && (c <= '9') || c == '.';
		}
		private decimal operate(decimal a, decimal b, char c)	// 演算結果を返す
		{
			foreach (cOperator pOp in c_operator)
			{
				if (pOp.code == c)
				{
					return pOp.proc.Invoke(a, b);
				}
			}
			return 0;
		}

		// RPN（逆ポーランド記法）形式に変換
		private bool convertRPN(string input, ref string output)
		{
			output = string .Empty;

			char c;

			cCharStream pIn = new cCharStream(input);

			// Each += on a cCharStream builds a new stream, so pOut is replaced every time and
			// output is only written back at the end.
			cCharStream pOut = new cCharStream(output);

			// Holds pending operators and open parentheses; sptr counts the entries in use, and
			// stack[sptr - 1] is the top.
			char[] stack = new char[32];
			uint sptr = 0;          // スタックポインタ
			char sc;

			while (!pIn.end)
			{
				c = pIn.read();

				if (c == ' ')
				{
					continue;  /* ignore spaces */
				}

				if (isIdent(c))
				{   /* ident */
					pOut += c;
				}
				else if (c == ',')
				{   /* separator */
					bool bFind = false;
					// A comma emits pending operators down to the nearest '(' and fails if there
					// is none.
					for (; sptr > 0; sptr--)
					{
						sc = stack[sptr - 1];
						// セパレータの前まで出力していく
						if (sc == '(')
						{
							bFind = true;
							break;
						}
						pOut += sc;
					}
					if (!bFind)
					{
						if (isNoErrorOut == false)
						{
							Debug.LogError("cEvaluateCaliculator[error]:セパレータか括弧の不一致\n");
						}
						return false;
					}
				}
				else if (isOperator(c))
				{    /* are c operator */
					for (; sptr > 0; )
					{
						sc = stack[sptr - 1];
						// Pop while the top is an operator that must run first; at equal
						// precedence a left-associative operator pops, so 8-3-2 becomes 8 3 - 2 -
						// and evaluates to 3, not 7.
						if (isOperator(sc)
							&& (getOpLeftAssoc(c) && getOpPreced(c) <= getOpPreced(sc) ||
								getOpPreced(c) < getOpPreced(sc)))
						{
							pOut += ' ';
							pOut += sc;
							sptr--;
						}
						else
						{
							break;
						}
					}
					stack[sptr++] = c;
					// The space written after a pushed operator separates the numbers around it,
					// e.g. 1+2*3 ends as 1 2 3 * +.
					pOut += ' ';
				}
				else if (c == '(')
				{
					stack[sptr++] = c;
				}
				else if (c == ')')
				{    /* until '(' on stack,move e to output. */
					bool bFind = false;
					for (;sptr > 0;)
					{
						// Pops operators back to the matching '(' and drops the parenthesis
						// itself; reaching the bottom means the ')' had no opener.
						sc = stack[--sptr];
						if (sc == '(')
						{
							bFind = true;
							break;
						}
						pOut += ' ';
						pOut += sc;
					}
					if (! bFind)
					{
						if (isNoErrorOut == false)
						{
							Debug.LogError("cEvaluateCaliculator[error]:括弧の不一致\n");
						}
						return false;
					}
					if (sptr > 0)    // OperaatorかStackにのこっているか
					{
						sc = stack[sptr - 1];
					}
				}
				else
				{    /* we don't kc what c is */
					if (isNoErrorOut == false)
					{
						Debug.LogError("cEvaluateCaliculator[error]:不明なトークン：" + c);
					}
					return false;
				}
			}                   /* while(*p) */

			/* pop all the operator from the stack */
			for (; sptr > 0;)
			{
				// Any '(' still stacked here had no closing ')'.
				sc = stack[--sptr];
				if (sc == '(' || sc == ')')
				{
					if (isNoErrorOut == false)
					{
						Debug.LogError("cEvaluateCaliculator[error]:括弧の不一致\n");
					}
					return false;
				}
				pOut += ' ';
				pOut += sc;
			}

			output = pOut.str;
			return true;
		}
			
		public decimal Evaluate(string expression)
		{
			string output = string .Empty;
			if (convertRPN(expression, ref output))
			{
				if (output.Length > 0)
				{
					// Splitting on single spaces gives an empty token where two spaces meet or the
					// text starts with one, so -1, which converts to " 1 -", returns 0.
					string[] pArgs = output.Split(' ');
					var pStack = new object[pArgs.Length];
					var pStackPos = 0;
					foreach (string pArg in pArgs)
					{
						var elem = pArg.Trim().ToCharArray();
						if (elem.Length == 0)
						{
							return 0;
						}
						if (isOperator(elem[0]))
						{
							if (pStackPos < 2)
							{
								return 0;
							}
							--pStackPos;
							// The top value is the right operand, so operate(res2, res1) keeps the
							// written order: 8 3 - gives 5.
							var res1 = (decimal)pStack[pStackPos];
							--pStackPos;
							var res2 = (decimal)pStack[pStackPos];
							var ret = operate(res2, res1, elem[0]);
							pStack[pStackPos] = ret;
							++pStackPos;
						}
						else
						{
							// Invariant culture fixes '.' as the decimal point; a token such as
							// 1.2.3 makes decimal.Parse throw rather than return 0.
							pStack[pStackPos] = decimal.Parse(pArg.Trim(), CultureInfo.InvariantCulture);
							++pStackPos;
						}
					}
					--pStackPos;
					return (decimal)pStack[pStackPos];
				}
			}
			return 0;
		}

		// Floor(整数化)を行うので演算結果が1.99とかなると2にはならず 1 になるので注意
		public int EvaluateInteger(string expression)
		{
			string output = string.Empty;
			if (convertRPN(expression, ref output))
			{
				if (output.Length > 0)
				{
					string[] pArgs = output.Split(' ');
					var pStack = new object[pArgs.Length];
					var pStackPos = 0;
					foreach (string pArg in pArgs)
					{
						var elem = pArg.Trim().ToCharArray();
						if (elem.Length == 0)
						{
							return 0;
						}
						if (isOperator(elem[0]))
						{
							if (pStackPos < 2)
							{
								return 0;
							}
							--pStackPos;
							// Operands and every intermediate result are floored, so 7/2*2 gives
							// 3*2 = 6 here, while Evaluate gives 7.
							var res1 = decimal.Floor((decimal)pStack[pStackPos]);
							--pStackPos;
							var res2 = decimal.Floor((decimal)pStack[pStackPos]);
							decimal ret = decimal.Floor(operate(res2, res1, elem[0]));
							pStack[pStackPos] = ret;
							++pStackPos;
						}
						else
						{
							pStack[pStackPos] = decimal.Floor(decimal.Parse(pArg.Trim(), CultureInfo.InvariantCulture));
							++pStackPos;
						}
					}
					--pStackPos;
					decimal result = (decimal)pStack[pStackPos];
					// The explicit decimal-to-int conversion throws OverflowException when the
					// result is outside the int range.
					return (int)result;
				}
			}
			return 0;
		}

		// 文字ストリーム
		private class cCharStream
		{
			private string m_str;
			private int m_strindex;
			public cCharStream(string str)
			{
				m_str = str;
			}
			public cCharStream(char[] str)
			{
				m_str = new string(str);
			}

			public string str
			{
				get
				{
					return m_str;
				}
			}

			public char read()
			{
				char result;
				result = m_str[m_strindex];
				++m_strindex;
				return result;
			}

			// 文字の追加(1文字だけ)
			public static cCharStream operator +(cCharStream a, char b)
			{
				// Appending copies the text into a new stream whose read index starts at 0,
				// leaving the old stream unchanged.
				string tmp = a.str + new string(new char[] { b });
				return new cCharStream(tmp.ToCharArray());
			}

			public bool end
			{
				get
				{
					return m_strindex >= m_str.Length;
				}
			}
		}
	}
}

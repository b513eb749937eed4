/*
 * Solves block-sliding stages by breadth-first search over packed state hashes, where a Move adds
 * delta times HASH_BASE to the power of its block index. SolveStage searches from scratch and
 * returns the shortest move list with per-block counts. SolveStageInGame is a coroutine that
 * yields under a time budget, can stop on reaching a state along the asset's stored solutions and
 * splice in the rest, then merges, drops and shortens moves until a pass changes nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageSolver
{
	/// <summary>
	/// Marks "no parent" in fromMap and "not found" for the search result, so no real state may
	/// hash to it.
	/// </summary>
	public static readonly ulong nullState = ulong.MaxValue;
	/// <summary>
	/// Recursive power; b must be non-negative, and results too large for long wrap silently under
	/// default unchecked arithmetic.
	/// </summary>
	private static long Pow(int a, int b)
	{
		if (b == 0) return 1;
		return a * Pow(a, b - 1);
	}
	
	/// <summary>
	/// Treats the hash as a base-HASH_BASE number with one digit per block index. Example: base 10,
	/// index 2, delta -1 gives -100, which cast to ulong and added wraps around to a subtraction of
	/// 100.
	/// </summary>
	public static ulong HashMove(ulong state, Move move, int HASH_BASE)
	{
		long newState = Pow(HASH_BASE, move.index);
		newState *= move.delta;
		return state + (ulong)newState;
	}
	
	public static SolveResult SolveStage(StageData data)
	{
		if (data == null) return default(SolveResult);
		
		Stage stage = new Stage(data);
		Queue<ulong> queue = new Queue<ulong>();
		// fromMap is both the visited set and each state's parent link; moveMap keeps the move
		// that first reached a state. States leave the queue in order of depth, so the first clear
		// one found needs the fewest moves.
		Dictionary<ulong, ulong> fromMap = new Dictionary<ulong, ulong>();
		Dictionary<ulong, Move> moveMap = new Dictionary<ulong, Move>();
		Dictionary<ulong, int> depthMap = new Dictionary<ulong, int>();
		ulong first = stage.GetStateHash();
		queue.Enqueue(first);
		fromMap.Add(first, nullState);
		depthMap.Add(first, 0);
		ulong finish = nullState;
		while (queue.Count > 0)
		{
			
			ulong stateHash = queue.Dequeue();
			stage.SetStateHash(stateHash);
			if (stage.IsClear())
			{
				finish = stateHash;
				break;
			}
			
			List<Move> moves = stage.AvailableMoves();
			for (int i = 0; i < moves.Count; i++)
			{
				Move move = moves[i];
				ulong newState = HashMove(stateHash, move, stage.HASH_BASE);
				if (!fromMap.ContainsKey(newState))
				{
					fromMap[newState] = stateHash;
					moveMap[newState] = move;
					depthMap[newState] = depthMap[stateHash] + 1;
					queue.Enqueue(newState);
				}
			}
		}

		SolveResult result = new SolveResult();
		result.moveDic = new Dictionary<int, int>();
		result.solution = new List<Move>();
		if (finish != nullState)
		{
			int moveCount = 0;

			ulong state = finish;
			for(int i = 0; i < data.blocks.Count; i++)
				result.moveDic[i] = 0;
			// Walks parents back from finish. For start, A, finish the loop runs three times, so
			// moveCount 3 becomes 2 moves; moves are collected end first and reversed.
			while(state != nullState)
			{
				ulong from = fromMap[state];
				if(from != nullState)
				{
					Move move = moveMap[state];
					int idx = move.index;
					result.moveDic[idx]++;
					result.solution.Add(move);
				}
				state = from;
				moveCount++;
			}
			result.solution.Reverse();
			result.isClear = true;
			result.moveCount = moveCount - 1;
		}
		else
		{
			result.isClear = false;
		}
		return result;
	}

	public delegate void StageSolveDelegate(SolveResult result);

	public static IEnumerator SolveStageInGame(StageData data, StageAsset asset, StageSolveDelegate del)
	{
		if (data == null)
		{
			del(default(SolveResult));
			yield break;
		}
		// solutionHash maps each state along the asset's main solution to the index of the next
		// move to play; solutionHash2 does the same for the otherStates hints, keeping the first
		// hint and step that reach a hash.
		Dictionary<ulong, int> solutionHash = new Dictionary<ulong, int>();
		Dictionary<ulong, Int3> solutionHash2 = new Dictionary<ulong, Int3>();
		if (asset != null && asset.solution.Count == asset.move)
		{
			StageData temp = new StageData();
			temp.Load(asset.stage);
			Stage newStage = new Stage(temp);
			ulong hash = newStage.GetStateHash();
			int b = newStage.HASH_BASE;
			solutionHash.Add(hash, 0);
			// Stops before the last move, so the state after it is not stored; Add throws if the
			// stored path repeats a state.
			for (int i = 0; i < asset.solution.Count - 1; i++)
			{
				Move move = asset.solution[i];
				hash = HashMove(hash, move, b);
				solutionHash.Add(hash, i + 1); // next state
			}
			for (int j = 0; j < asset.otherStates.Count; j++)
			{
				StateForHint hint = asset.otherStates[j];
				hash = hint.stateHash;
				if (!solutionHash2.ContainsKey(hash))
					solutionHash2.Add(hash, new Int3(j, 0, 0));
				for (int i = 0; i < hint.solution.Count - 1; i++)
				{
					Move move = hint.solution[i];
					hash = HashMove(hash, move, b);
					if (!solutionHash2.ContainsKey(hash))
						solutionHash2.Add(hash, new Int3(j, i + 1, 0));
				}
			}
		}
		
		Stage stage = new Stage(data);
		Queue<ulong> queue = new Queue<ulong>();
		Dictionary<ulong, ulong> fromMap = new Dictionary<ulong, ulong>();
		Dictionary<ulong, Move> moveMap = new Dictionary<ulong, Move>();
		ulong first = stage.GetStateHash();
		queue.Enqueue(first);
		fromMap.Add(first, nullState);
		ulong finish = nullState;
		ulong finishInSolution = nullState;
		
		int loopCount = 0;
		const int checkTerm = 20;
		const float frameTime = 0.05f;
		System.DateTime lastUpdateTime = System.DateTime.Now;
		while (queue.Count > 0)
		{
			ulong stateHash = queue.Dequeue();
			// Reaching any stored state ends the search, since the rest of the path is already
			// known.
			if (solutionHash.ContainsKey(stateHash))
			{
				finishInSolution = stateHash;
				break;
			}
			if (solutionHash2.ContainsKey(stateHash))
			{
				finishInSolution = stateHash;
				break;
			}
			
			stage.SetStateHash(stateHash);
			if (stage.IsClear())
			{
				finish = stateHash;
				break;
			}
			
			List<Move> moves = stage.AvailableMoves();
			for (int i = 0; i < moves.Count; i++)
			{
				Move move = moves[i];
				ulong newState = HashMove(stateHash, move, stage.HASH_BASE);
				if (!fromMap.ContainsKey(newState))
				{
					fromMap[newState] = stateHash;
					moveMap[newState] = move;
					queue.Enqueue(newState);
				}
			}
			
			++loopCount;
			// Every 20 expansions, yields one frame only if over 0.05 s of wall time has passed
			// since the last yield; 20 expansions taking 0.01 s carry on, and the counter resets
			// either way.
			if (loopCount >= checkTerm)
			{
				if ((System.DateTime.Now - lastUpdateTime).TotalSeconds > frameTime)
				{
					lastUpdateTime = System.DateTime.Now;
					yield return null;
				}
				loopCount = 0;
			}
		}

		SolveResult result = new SolveResult();
		result.moveDic = new Dictionary<int, int>();
		result.solution = new List<Move>();
		if (finish != nullState)
		{
			ulong state = finish;
			while (state != nullState)
			{
				ulong from = fromMap[state];
				if (from != nullState)
				{
					Move move = moveMap[state];
					result.solution.Add(move);
				}
				state = from;
			}	
			result.moveCount = result.solution.Count;
			result.solution.Reverse();
			result.isClear = true;
		}
		else if (finishInSolution != nullState)
		{
			int moveCount = 0;

			ulong state = finishInSolution;
			while (state != nullState)
			{
				ulong from = fromMap[state];
				if (from != nullState)
				{
					Move move = moveMap[state];
					result.solution.Add(move);
				}
				state = from;
				moveCount++;
			}

			result.solution.Reverse();
			if (solutionHash.ContainsKey(finishInSolution))
			{
				// The stored index is the next move, so a join on the state after two moves
				// resumes at asset.solution[2].
				int solIdx = solutionHash[finishInSolution];
				for (int i = solIdx; i < asset.solution.Count; i++)
				{
					result.solution.Add(asset.solution[i]);
				}
			}
			else if (solutionHash2.ContainsKey(finishInSolution))
			{
				// The Int3 stored for the hash picks which otherStates list to follow and the
				// index to resume from.
				Int3 idx = solutionHash2[finishInSolution];
				List<Move> targetList = asset.otherStates[idx.i].solution;
				for (int i = idx.y; i < targetList.Count; i++)
				{
					result.solution.Add(targetList[i]);
				}
			}

			Int3[] blockPosDelta = new Int3[data.blocks.Count];
			List<List<Int3>> poseCaches = new List<List<Int3>>();
			List<List<Int3>> poseCaches2 = new List<List<Int3>>();
			HashSet<Int3> poseCache = new HashSet<Int3>();
			HashSet<Int3> poseCache2 = new HashSet<Int3>();

			int n = result.solution.Count;
			// samePath[i, j] marks that move i enters one of the first positions.Count cells swept
			// by an earlier move j of another block; samePath2 counts the whole sweep. Both also
			// take over j's marks. minLength[j] is the shortest distance move j could travel and
			// still sweep every cell later moves enter.
			bool[,] samePath = new bool[n, n];
			bool[,] samePath2 = new bool[n, n];
			int[] minLength = new int[n];
			while (true)
			{
				// blockPosDelta accumulates each block's offset while the moves are replayed, so
				// each sweep is measured from where the block actually is.
				for (int i = 0; i < data.blocks.Count; i++)
				    blockPosDelta[i] = Int3.Zero;
				for (int i = 0; i < result.solution.Count; i++)
					minLength[i] = 0;
				for (int i = 0; i < result.solution.Count; i++)
				{
					for (int j = 0; j < i; j++)
					{
						samePath[i, j] = false;
						samePath2[i, j] = false;						
					}
				}
				bool change = false;
				for (int i = 0; i < result.solution.Count; i++)
				{
					Move mv = result.solution[i];
					BlockData block = data.blocks[mv.index];
					if (i < poseCaches.Count)
					{
						poseCaches[i].Clear();
						poseCaches2[i].Clear();
					}
					else
					{
						poseCaches.Add(new List<Int3>());
						poseCaches2.Add(new List<Int3>());
					}
					poseCache.Clear();
					poseCache2.Clear();
					//check path
					if (mv.delta < 0)
					{
						// With positions[0] and the last entry as the block's ends, a move against
						// Direction sweeps back from the last cell while poseCache takes the delta
						// cells past positions[0]; the other branch mirrors this. The first
						// positions.Count sweep cells go to poseCaches[i], the rest to
						// poseCaches2[i].
						Int3 startPos = block.positions[block.positions.Count - 1] + blockPosDelta[mv.index];
						for (int j = 0; j < -mv.delta; j++)
						{
							Int3 trgPos = startPos - block.Direction * j;
							if (j < block.positions.Count)
								poseCaches[i].Add(trgPos);
							else
								poseCaches2[i].Add(trgPos);
						}

						Int3 start2 = block.positions[0] + blockPosDelta[mv.index];
						for (int j = 1; j <= -mv.delta; j++)
						{
							Int3 trgPos = start2 - block.Direction * j;
							poseCache.Add(trgPos);
						}
					}
					else if (mv.delta > 0)
					{
						Int3 startPos = block.positions[0] + blockPosDelta[mv.index];
						for (int j = 0; j < mv.delta; j++)
						{
							Int3 trgPos = startPos + block.Direction * j;
							if (j < block.positions.Count)
								poseCaches[i].Add(trgPos);
							else
								poseCaches2[i].Add(trgPos);
						}
						Int3 start2 = block.positions[block.positions.Count - 1] + blockPosDelta[mv.index];
						for (int j = mv.delta; j >= 1; j--)
						{
							Int3 trgPos = start2 + block.Direction * j;
							poseCache.Add(trgPos);
						}
					}
					for (int j = 0; j < block.positions.Count; j++)
					{
						Int3 thisPose = block.positions[j] + blockPosDelta[mv.index] + mv.delta * block.Direction;
						poseCache2.Add(thisPose);
					}
					
					for (int j = 0; j < i; j++)
					{
						if (result.solution[j].index == result.solution[i].index)
							continue;
						bool same2 = false;
						bool same3 = false;
						// Example: a two-cell block moved +3 sweeps two cells in poseCaches and
						// one in poseCaches2; a later move entering that third cell sets minLength
						// to 2 + 0 + 1 = 3, entering the second sets h + 1 = 2.
						for (int h = poseCaches2[j].Count - 1; h >= 0; h--)
						{
							if (poseCache.Contains(poseCaches2[j][h]))
							{
								same3 = true;
								minLength[j] = Mathf.Max(minLength[j], poseCaches[j].Count + h + 1);
								break;
							}
						}
						for (int h = poseCaches[j].Count - 1; h >= 0; h--)
						{
							if (poseCache.Contains(poseCaches[j][h]))
							{
								same2 = true;
								same3 = true;
								minLength[j] = Mathf.Max(minLength[j], h + 1);
								break;
							}
						}
						if (same3)
						{
							samePath2[i, j] = true;
							for (int h = 0; h < j; h++)
							{
								if (samePath2[j, h])
									samePath2[i, h] = true;
							}
						}
						if (same2)
						{
							samePath[i, j] = true;
							for (int h= 0; h < j; h++)
							{
								if (samePath[j, h])
									samePath[i, h] = true;
							}
						}
					}	
					//cancelable
					int cancelIdx = -1;
					// Finds the latest earlier move of the same block that i doesn't depend on
					// directly or through others; its delta can merge into move i.
					for (int j = i - 1; j >= 0; j--)
					{
						if (result.solution[j].index == mv.index && !samePath2[i, j])
						{
							cancelIdx = j;
							break;
						}
					}
					if (cancelIdx >= 0)
					{
						//change
						Move cancelMv = result.solution[cancelIdx];
						// Keeps moves before the merged one, then the in-between moves i depends
						// on, then the combined move unless the deltas cancel, then, only if i was
						// not last, the other in-between moves and everything after i. A +2 and a
						// -2 of one block with nothing between both vanish.
						List<Move> copy = new List<Move>();
						for (int j = 0; j < cancelIdx; j++)
						{
							copy.Add(result.solution[j]);
						}
						for (int j = cancelIdx + 1; j < i; j++)
						{
							if (samePath2[i, j])
							{
								copy.Add(result.solution[j]);
							}
						}
						if (mv.delta + cancelMv.delta != 0)
						{
							Move mov = new Move(mv.index, mv.delta + cancelMv.delta);
							copy.Add(mov);
						}
						if (i != result.solution.Count - 1)
						{
							for (int j = cancelIdx + 1; j < i; j++)
							{
								if (!samePath2[i, j])
								{
									copy.Add(result.solution[j]);
								}
							}
							for (int j = i + 1; j < result.solution.Count; j++)
							{
								copy.Add(result.solution[j]); 
							}
						}
						result.solution = copy;
						change = true;
						break;
					}
					else
						blockPosDelta[mv.index] += block.Direction * mv.delta;
				}
				if (change) continue;
				//timechange
				int loc = result.solution.Count - 1;
				for (int i = loc - 1; i >= 0; i--)
				{
					if (!samePath[loc, i])
					{
						Move mv = result.solution[i];
						bool erase = false;
						for (int j = i + 1; j < result.solution.Count; j++)
						{
							if (result.solution[j].index == mv.index)
							{
								int sum = result.solution[j].delta + mv.delta;
								// A later same-block move whose combined delta has magnitude
								// exactly 4 keeps move i, which then joins the final move's
								// dependencies.
								if (Mathf.Abs(sum) == 4)
								{
									erase = true;
									break;
								}
							}
						}
						if (erase)
						{
							samePath[loc, i] = true;
							for (int j = 0; j < i; j++)
							{
								if (samePath[i, j])
									samePath[loc, j] = true;
							}
						}
						else
						{
							// Otherwise move i is dropped and its delta folded into the next
							// same-block move, itself removed if the total is zero; if the total
							// keeps i's sign, i's dependencies pass to the final move.
							result.solution.RemoveAt(i);
							for (int j = i; j < result.solution.Count; j++)
							{
								if (result.solution[j].index == mv.index)
								{
									int sum = result.solution[j].delta + mv.delta;
									if (sum != 0)
									{
										result.solution[j] = new Move(mv.index, sum);
									}
									else
									{
										result.solution.RemoveAt(j);
									}
									if (sum * mv.delta > 0)
									{
										for (int k = 0; k < i; k++)
										{
											if (samePath[i, k])
												samePath[loc, k] = true;
										}
									}
									break;
								}
							}
							change = true;
						}
					}
					else if (minLength[i] < Mathf.Abs(result.solution[i].delta))
					{
						// Example: a +3 move with minLength 2 becomes +2, and the next same-block
						// move of -3 becomes -3 + 3 - 2 = -2, so the block still ends in the same
						// place.
						Move mv = result.solution[i];
						int baseValue = mv.delta;
						int newValue = minLength[i] * (mv.delta < 0 ? -1 : 1);
						result.solution[i] = new Move(mv.index, newValue);

						for (int j = i + 1; j < result.solution.Count; j++)
						{
							if (result.solution[j].index == mv.index)
							{
								int sum = result.solution[j].delta + baseValue - newValue;
								if (sum != 0)
								{
									result.solution[j] = new Move(mv.index, sum);
								}
								else
								{
									result.solution.RemoveAt(j);
								}
								break;
							}
						}
						change = true;
					}
				}
				if (change) continue;
				break;
			}
			result.moveCount = result.solution.Count;
			result.isClear = true;
		}
		else
		{
			result.isClear = false;
		}
		del(result);	
	}


	public class EmptyPosesForMove
	{
		public int idx;
		public HashSet<Int3> poses = new HashSet<Int3>();
	}

	public static IEnumerator SolveStageEnum(StageData data, StageSolveDelegate del)
	{
		if (data == null)
		{
			del(default(SolveResult));
			yield break;
        }
	}
}

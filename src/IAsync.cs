/*
 * Exposes read-only completion, error and text status of an asynchronous operation, plus a
 * vote-data readiness flag.
 */
using UnityEngine;

public interface IAsync
{
	bool isDone{get;}
	string error{get;}
	string text{get;}
	bool isVoteDataReady{get;}
}

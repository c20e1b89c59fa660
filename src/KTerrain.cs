/*
 * Builds an endless side-scrolling ground strip out of pooled mesh chunks, each 60 segments long,
 * sampled from a chain of cosine curves. KCurveParams are picked by weighted chance, by an
 * explicit successor, or as the final curve. GenerateInitialChunks seeds the first curve and fills
 * every pooled chunk. Update then builds one chunk ahead of the camera and recycles one chunk
 * behind it per frame. Ground queries and circle collisions use the sampled chunk points together
 * with registered static surfaces and caves. Each layer's instance registers itself in a static
 * table, so one layer can bend its curves toward another layer's ground height.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(KSurfaceInfo))]
public class KTerrain : MonoBehaviour {
	/// <summary>
	/// One pooled mesh chunk together with the sampled ground line it covers; it moves between the
	/// in-use and spare lists.
	/// </summary>
	private class ChunkInfo {
		/// <summary>
		/// kSegmentsPerChunk + 1 ground samples, so neighbouring chunks share the point on their
		/// common edge.
		/// </summary>
		public Vector3[] points;
		public Vector3[] normals;
		public Mesh mesh;
		public GameObject gameObject;
		/// <summary>
		/// Sequence number taken from _chunkIndex when the chunk is filled.
		/// </summary>
		public int chunkIndex;
		/// <summary>
		/// The chunk covers the half-open global segment range [beginSegmentIndex,
		/// endSegmentIndex), which is always exactly kSegmentsPerChunk wide.
		/// </summary>
		public int beginSegmentIndex;
		public int endSegmentIndex;
		/// <summary>
		/// One marker for the curve active at the chunk's start, plus one for each curve that
		/// begins inside the chunk, in that order.
		/// </summary>
		public List<CurveMarker> curveMarkers = new List<CurveMarker>();

		public ChunkInfo(GameObject gameObj, Mesh mesh, Vector3[] points, Vector3[] normals) {
			this.gameObject = gameObj;
			this.mesh = mesh;
			this.points = points;
			this.normals = normals;
		}
	}

	/// <summary>
	/// Sampling state for the curve being laid down; GenerateChunk advances localSegmentIndex and
	/// GenerateCurve resets it for the next curve.
	/// </summary>
	private struct CurveInfo {
		public int segmentCount;
		/// <summary>
		/// Global segment index where this curve starts; the next curve starts at segmentIndex +
		/// segmentCount.
		/// </summary>
		public int segmentIndex;
		/// <summary>
		/// Runs from 0 to segmentCount inclusive, so a curve has segmentCount + 1 sample points.
		/// </summary>
		public int localSegmentIndex;
		public float segmentWidth;
		public float segmentHeight;
		public float radianOffset;
		public float radianLength;
		public float smoothFactor;

		public Vector3 startPosition;

		public KCurveParams curveParams;

		public string curveName {
			get { return curveParams.curveName; }
		}

		/// <summary>
		/// Horizontal extent in world units; for example, 50 segments of width 1 gives 50.
		/// </summary>
		public float length {
			get { return segmentCount * segmentWidth; }
		}

		public float startPositionKey {
			get { return startPosition.x; }
		}

		/// <summary>
		/// Height is smoothFactor * (1 - cos(angle)) * segmentHeight, with the angle swept linearly
		/// from radianOffset to radianOffset + radianLength. With offset 0 and length 180 degrees,
		/// the midpoint (angle pi/2) sits at smoothFactor * segmentHeight above the start and the
		/// end (angle pi) at twice that.
		/// </summary>
		public Vector3 CalculatePosition() {
			float radian = radianOffset + radianLength * ((float) localSegmentIndex / (float) segmentCount);
			radian = smoothFactor * (1.0f - Mathf.Cos(radian));
			Vector3 position = new Vector3(localSegmentIndex * segmentWidth, radian * segmentHeight, 0.0f);
			return position + startPosition;
		}
	}

	/// <summary>
	/// Records which global segment range a curve occupies, so position queries can name the curve.
	/// </summary>
	private class CurveMarker {
		public string curveName;
		public int curveStart;
		public int curveLength;

		public bool Contain(int index) {
			if (index - curveStart < curveLength)
				return true;
			return false;
		}
	}

	/// <summary>
	/// Size of the static layer table; every KTerrainLayer value cast to int must be below this.
	/// </summary>
	private const int kMaxTerrainLayer = 4;

	/// <summary>
	/// Most candidate contacts one TestCircleCollision call collects before it stops searching.
	/// </summary>
	private const int kMaxSegmentContacts = 4;

	private const int kSegmentsPerChunk = 60;

	/// <summary>
	/// Four vertices per sample column across 61 columns: 60 * 4 + 4 = 244.
	/// </summary>
	private const int kSegmentVertCount = kSegmentsPerChunk * 4 + 4;

	/// <summary>
	/// Six triangles, or 18 indices, for each of the 60 segments between neighbouring columns.
	/// </summary>
	private const int kSegmentTriCount = kSegmentsPerChunk * 18;

	/// <summary>
	/// Scratch buffers shared by every instance; the mesh setters read them right away, so each
	/// chunk's mesh keeps its own data.
	/// </summary>
	private static Vector3[] h_vertices = new Vector3[ kSegmentVertCount ];
	private static Vector2[] h_uvs = new Vector2[ kSegmentVertCount ];
	private static int[] h_triIndices = new int[ kSegmentTriCount ];

	/// <summary>
	/// Static scratch space for TestCircleCollision, shared across all terrain instances.
	/// </summary>
	public static KCollision[] segmentContacts = new KCollision[kMaxSegmentContacts];
	/// <summary>
	/// Indexed by (int) terrainLayer; written in Awake and read through GetTerrainForLayer.
	/// </summary>
	public static KTerrain[] terrainGameObjs = new KTerrain[kMaxTerrainLayer];

	private const float kTextureScale = 30.0f;

	/// <summary>
	/// Limits for how far GenerateCurve may shift a curve's height toward the matching layer's
	/// ground.
	/// </summary>
	public float matchHeightMin = -60.0f;
	public float matchHeightMax = 40.0f;


	public KTerrainLayer terrainLayer;
	public KTerrainLayer matchTerrainLayer;
	public Vector3 initialPosition;
	public Vector3 finalPosition;
	public float segmentWidth = 1.0f;
	public float segmentHeight = 10.0f;
	public float segmentDepth = 10.0f;
	public float edgeHeight = 0.1f;
	public float edgeDepth = 1.0f;
	public float surfaceHeight = 5.0f;
	public float surfaceDepth = 5.0f;
	public float maxTextureRatio = 1.0f;
	public float minTextureRatio = 0.0f;
	public float edgeTextureRatio = 0.1f;
	public float surfaceTextureRatio = 0.5f;
	public Material material;
	/// <summary>
	/// Both counts are overwritten in Awake by CheckParams.
	/// </summary>
	public int lookAheadSegmentCount = 256;
	public int cullBehindSegmentCount = 64;
	public KCurveParams initialTerrainCurveParams;
	public KCurveParams finalTerrainCurveParams;
	public KCurveParams[] terrainCurveParamsArray;

	/// <summary>
	/// Reused list of the curve params that pass CheckValid during ShuffleCurveParams.
	/// </summary>
	private List<KCurveParams> _curveParamsQueue = new List<KCurveParams>();
	/// <summary>
	/// Chunks on screen, kept in ascending segment order: GenerateChunk appends at the end and
	/// Update culls from the front.
	/// </summary>
	private List<ChunkInfo> _inuseChunks = new List<ChunkInfo>();
	/// <summary>
	/// Spare chunks; GenerateChunk takes from the end of this list.
	/// </summary>
	private List<ChunkInfo> _outuseChunks = new List<ChunkInfo>();
	/// <summary>
	/// World x where the first curve started; curve selection measures distance from here.
	/// </summary>
	private float _startPositionKey;
	/// <summary>
	/// Distance, relative to _startPositionKey, at which the current curve params were chosen.
	/// </summary>
	private float _curveStartPositionKey;
	private CurveInfo _currentCurveInfo;
	private KCurveParams _currentCurveParams;
	private int _chunkCount;
	private int _chunkIndex;
	/// <summary>
	/// Number of chunks culled since GenerateInitialChunks last ran.
	/// </summary>
	private int _chunkIndexOffset;
	private KSurfaceInfo _surfaceInfo;

	private List<KCave> _caves = new List<KCave>();
	private List<KSurface> _surfaces = new List<KSurface>();
	private List<KSurface> _terrainSurfaces = new List<KSurface>();

	/// <summary>
	/// Counts chunks generated during the object's life; GenerateInitialChunks does not reset it.
	/// </summary>
	public int GetChunkIndex() {
		return _chunkIndex;
	}

	/// <summary>
	/// Looks only at the configured random pool, not at the initial or final curve params.
	/// </summary>
	public bool HasCurve(string curveName) {
		for (int i = 0; i < terrainCurveParamsArray.Length; i++) {
			if (terrainCurveParamsArray[i].curveName == curveName)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Tests only whether x falls at or after the first in-use chunk's start segment.
	/// </summary>
	public bool IsPositionInBounds(float x) {
		if (_inuseChunks.Count == 0)
			return false;
		int index = Mathf.FloorToInt(x / segmentWidth);
		if (index < _inuseChunks[0].beginSegmentIndex)
			return false;
		return true;
	}

	public KTerrainType GetTerrainType(float posX) {
		return KTerrainType.kTerrain;
	}

	/// <summary>
	/// Walks the chunks in order and stops early once x lies before a chunk, which covers positions
	/// behind the first chunk.
	/// </summary>
	public string GetCurveName(float x) {
		int index = Mathf.FloorToInt(x / segmentWidth);
		for (int i = 0; i < _inuseChunks.Count; i++) {
			ChunkInfo info = _inuseChunks[i];
			if (index < info.beginSegmentIndex)
				return string.Empty;
			if (index < info.endSegmentIndex) {
				for (int j = 0; j < info.curveMarkers.Count; j++) {
					CurveMarker curveMarker = info.curveMarkers[j];
					if (curveMarker.Contain(index))
						return curveMarker.curveName;
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Same scan as GetCurveName, but the result also carries the curve's start and length in world
	/// units.
	/// </summary>
	public KCurveChecker GetCurveChecker(float x) {
		int index = Mathf.FloorToInt(x / segmentWidth);
		for (int i = 0; i < _inuseChunks.Count; i++) {
			ChunkInfo info = _inuseChunks[i];
			if (index < info.beginSegmentIndex)
				return null;
			if (index < info.endSegmentIndex) {
				for (int j = 0; j < info.curveMarkers.Count; j++) {
					CurveMarker curveMarker = info.curveMarkers[j];
					if (curveMarker.Contain(index))
						return new KCurveChecker(curveMarker.curveName, curveMarker.curveStart * segmentWidth, curveMarker.curveLength * segmentWidth);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the list index of the first in-use chunk whose end lies past the segment, or -1 if
	/// the segment is before that chunk or past all chunks.
	/// </summary>
	private int FindChunkForSegment(int segmentIndex) {
		for (int i = 0; i < _inuseChunks.Count; i++) {
			ChunkInfo chunkInfo = _inuseChunks[i];
			if (segmentIndex < chunkInfo.endSegmentIndex) {
				if (segmentIndex < chunkInfo.beginSegmentIndex)
					return -1;
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Chooses the params that the next GenerateCurve will use. An explicit successor wins first.
	/// The final params win once the position key passes finalPosition.x. Otherwise the choice is
	/// weighted among the entries whose CheckValid accepts this key.
	/// </summary>
	private void ShuffleCurveParams(float positionKey) {
		if (_currentCurveParams && _currentCurveParams.nextCurveParams) {
			_currentCurveParams = _currentCurveParams.nextCurveParams;
			_curveStartPositionKey = positionKey;
			return;
		} else if (positionKey > finalPosition.x && finalTerrainCurveParams) {
			_currentCurveParams = finalTerrainCurveParams;
			_curveStartPositionKey = positionKey;
			return;
		}

		// The weight total and the candidate list are rebuilt on every call, because validity
		// depends on positionKey.
		int probabilitySum = 0;
		_curveParamsQueue.Clear();
		for (int i = 0; i < terrainCurveParamsArray.Length; i++) {
			if (terrainCurveParamsArray[i].CheckValid(positionKey)) {
				probabilitySum += terrainCurveParamsArray[i].probability;
				_curveParamsQueue.Add(terrainCurveParamsArray[i]);
			}
		}

		if (probabilitySum > 0) {
			// Sorts candidates by ascending probability, so the weighted walk below meets the
			// smallest weights first.
			_curveParamsQueue.Sort(
				delegate(KCurveParams l, KCurveParams r) {
				if (l.probability > r.probability)
					return 1;
				else if (l.probability < r.probability)
					return -1;
				return 0;
			});
			// With weights 1 and 3 (total 4), a roll of 0 picks the first and a roll of 1 to 3
			// becomes 0 to 2 after subtracting 1, which picks the second.
			int rand = UnityEngine.Random.Range(0, probabilitySum);
			for (int i = 0; i < _curveParamsQueue.Count; i++) {
				KCurveParams curveParams = _curveParamsQueue[i];
				if (rand < curveParams.probability) {
					_currentCurveParams = curveParams;
					_currentCurveParams.appearPosition = positionKey;
					_curveStartPositionKey = positionKey;
					return;
				}
				rand -= curveParams.probability;
			}
		} else {
			// When no candidate is valid, the current params stay and only the start key moves, so
			// they run for another operationalDistance.
			_curveStartPositionKey = positionKey;
		}
	}

	/// <summary>
	/// Converts the new curve's start x into distance from the first curve. It reselects params
	/// once that distance exceeds the current params' operationalDistance, measured from where they
	/// were chosen. For example, a curve starting 150 units in, with params chosen at 0 and
	/// operationalDistance 100, triggers a reselection.
	/// </summary>
	private void CheckCurveParams() {
		float positionKey = _currentCurveInfo.startPositionKey - _startPositionKey;
		if (positionKey - _curveStartPositionKey > _currentCurveParams.operationalDistance)
			ShuffleCurveParams(positionKey);
	}

	/// <summary>
	/// Starts a new curve at startPosition, which is the last sample of the previous curve. It
	/// fills _currentCurveInfo from the current params, spawns the params' queued objects, and then
	/// lets CheckCurveParams pick the params for the following curve.
	/// </summary>
	private void GenerateCurve(Vector3 startPosition, int startSegmentIndex) {
		if (_currentCurveParams != null)
		{
			float matchHeightAdjust = 0f;

			float projectedHeight;
			// Samples the matching layer's ground at startPosition.x plus half of
			// _currentCurveInfo.length. At this point length still holds the previous curve's
			// values, because segmentCount is overwritten below.
			if (matchTerrainLayer != terrainLayer && GetTerrainForLayer(matchTerrainLayer).GetGroundHeight(startPosition.x + _currentCurveInfo.length*0.5f, out projectedHeight))
			{
				// With projected height 100 and start y 20, the raw adjustment of 80 is clamped to
				// matchHeightMax, 40 by default.
				matchHeightAdjust = projectedHeight - startPosition.y;
				matchHeightAdjust = Mathf.Clamp(matchHeightAdjust, matchHeightMin, matchHeightMax);
			}

			_currentCurveInfo.curveParams = _currentCurveParams;
			_currentCurveInfo.startPosition = startPosition;
			_currentCurveInfo.localSegmentIndex = 0;
			_currentCurveInfo.segmentIndex = startSegmentIndex;
			_currentCurveInfo.segmentCount = _currentCurveParams.segmentCount;
			_currentCurveInfo.smoothFactor = _currentCurveParams.smoothFactor;
			_currentCurveInfo.radianLength = _currentCurveParams.angleLength * Mathf.Deg2Rad;
			_currentCurveInfo.radianOffset = _currentCurveParams.angleOffset * Mathf.Deg2Rad;
			_currentCurveInfo.segmentWidth = segmentWidth;
			// The matching offset adds to the curve's amplitude, so the curve's far end is pulled
			// toward the other layer's ground.
			_currentCurveInfo.segmentHeight = _currentCurveParams.height + matchHeightAdjust;
			
			// Queued spawns are placed relative to the curve's start, in x and y only.
			if (_currentCurveParams.preventSpawning == false)
			{
				if (KSpawner.Instance && _currentCurveParams.queuedSpawnParams != null)
				{
					foreach (KCurveParams.QueuedSpawnParams qsp in _currentCurveParams.queuedSpawnParams)
					{
						for (int pos = 0; pos < qsp.positions.Length; pos++)
						{
							// positions and rotations are read with the same index, so each
							// rotations array must be at least as long as its positions array.
							Vector3 p = qsp.positions[pos] + new Vector3(startPosition.x, startPosition.y, 0f);
							Quaternion r = qsp.rotations[pos];
							KSpawner.Instance.ManualSpawn(qsp.prefabKey, p, r);
						}
					}
				}
			}
		}

		// Runs even when _currentCurveParams is null, after the curve info has been updated.
		CheckCurveParams();
	}

	/// <summary>
	/// Replaces the inspector values: culling waits 120 segments, and look-ahead becomes
	/// kSegmentTriCount, which is 1080 segments.
	/// </summary>
	private void CheckParams() {
		cullBehindSegmentCount = 120;
		lookAheadSegmentCount = kSegmentTriCount;
	}

	/// <summary>
	/// Adds one inactive chunk to the spare pool, parented under this object and placed on the same
	/// layer.
	/// </summary>
	private void CreateChunk() {
		GameObject gameObject = new GameObject("Z_Chunk");
		gameObject.transform.parent = transform;
		gameObject.layer = base.gameObject.layer;

		Mesh mesh = CreateSegmentMesh();
		gameObject.AddComponent<MeshFilter>().mesh = mesh;
		gameObject.AddComponent<MeshRenderer>().material = material;
		gameObject.SetActive(false);

		// Gives the chunk its own point and normal arrays of 61 entries, so chunks do not share
		// ground samples.
		_outuseChunks.Add(new ChunkInfo(gameObject, mesh, new Vector3[kSegmentsPerChunk + 1], new Vector3[kSegmentsPerChunk + 1]));
	}

	/// <summary>
	/// Builds the fixed UV and triangle layout that every chunk shares. Vertex positions are only
	/// placeholders here; GenerateChunk overwrites them each time the chunk is reused.
	/// </summary>
	private Mesh CreateSegmentMesh() {
		Vector3[] vertices = h_vertices;
		Vector2[] uvs = h_uvs;
		int[] triIndices = h_triIndices;
		float uvX = 0.0f;
		// U grows by 1/30 per column, so one 60-segment chunk spans the texture twice
		// horizontally.
		float uvStep = 1.0f / 30.0f;
		float edgeTextureRatio = Mathf.Lerp(this.minTextureRatio, this.maxTextureRatio, this.edgeTextureRatio);
		float surfaceTextureRatio = Mathf.Lerp(this.minTextureRatio, this.maxTextureRatio, this.surfaceTextureRatio);
		// Each column's four vertices get V values from top to bottom: max, edge, surface and min
		// ratio.
		for (int i = 0, uvIndex = 0; i <= kSegmentsPerChunk; ++i) {
			uvs[uvIndex++] = new Vector2(uvX, maxTextureRatio);
			uvs[uvIndex++] = new Vector2(uvX, edgeTextureRatio);
			uvs[uvIndex++] = new Vector2(uvX, surfaceTextureRatio);
			uvs[uvIndex++] = new Vector2(uvX, minTextureRatio);
			uvX += uvStep;
		}
		// Each segment joins column i (indices 4i to 4i+3) with column i+1 (4i+4 to 4i+7) as three
		// bands: edge strip, surface strip and body, with two triangles per band.
		for (int i = 0, index = 0; i < kSegmentsPerChunk; ++i) {
			int topIndex = i * 4;
			triIndices[index++] = topIndex + 0;
			triIndices[index++] = topIndex + 4;
			triIndices[index++] = topIndex + 1;

			triIndices[index++] = topIndex + 1;
			triIndices[index++] = topIndex + 4;
			triIndices[index++] = topIndex + 5;

			triIndices[index++] = topIndex + 1;
			triIndices[index++] = topIndex + 5;
			triIndices[index++] = topIndex + 2;

			triIndices[index++] = topIndex + 2;
			triIndices[index++] = topIndex + 5;
			triIndices[index++] = topIndex + 6;

			triIndices[index++] = topIndex + 2;
			triIndices[index++] = topIndex + 6;
			triIndices[index++] = topIndex + 3;

			triIndices[index++] = topIndex + 3;
			triIndices[index++] = topIndex + 6;
			triIndices[index++] = topIndex + 7;
		}

		return new Mesh {
			vertices = vertices,
			uv = uvs,
			triangles = triIndices,
		};
	}

	/// <summary>
	/// Takes a spare chunk, fills it with the next kSegmentsPerChunk segments of the curve chain,
	/// and adds it to the end of the in-use list. It returns false without changing anything if no
	/// chunk is spare, or if a curve due to start inside this chunk would need the matching layer's
	/// ground and that ground is not generated yet.
	/// </summary>
	private bool GenerateChunk() {
		if (matchTerrainLayer != terrainLayer) {
			int segmentsLeftCount = _currentCurveInfo.segmentCount - _currentCurveInfo.localSegmentIndex;

			// Fewer than 60 segments left means GenerateCurve will run inside this chunk and query
			// the matching layer.
			if (segmentsLeftCount < kSegmentsPerChunk) {
				KTerrain opColliders = GetTerrainForLayer(matchTerrainLayer);

				// For example, a curve of 100 segments with 30 left gives 100 + 60 - 30 = 130.
				int totalSoonestSegmentCount = _currentCurveInfo.segmentCount + kSegmentsPerChunk - segmentsLeftCount;
				Vector3 soonestPosition = _currentCurveInfo.CalculatePosition();
				float soonestX = soonestPosition.x + Mathf.CeilToInt(totalSoonestSegmentCount*segmentWidth);
				float projectedHeight;
				if (opColliders.GetGroundHeight(soonestX, out projectedHeight) == false) {
					return false;
				}
			}
		}

		// An empty pool also ends the fill loop in GenerateInitialChunks.
		if (_outuseChunks.Count == 0)
			return false;

		// Taken from the end of the list, so recently culled chunks are reused first.
		ChunkInfo chunkInfo = _outuseChunks[_outuseChunks.Count - 1];
		_outuseChunks.RemoveAt(_outuseChunks.Count - 1);

		chunkInfo.chunkIndex = _chunkIndex++;
		// The chunk starts where sampling stopped, which is the end point of the previous chunk.
		chunkInfo.beginSegmentIndex = _currentCurveInfo.segmentIndex + _currentCurveInfo.localSegmentIndex;
		chunkInfo.endSegmentIndex = chunkInfo.beginSegmentIndex + kSegmentsPerChunk;
		chunkInfo.curveMarkers.Clear();
		// The first marker names the curve already running at the chunk's start.
		chunkInfo.curveMarkers.Add(new CurveMarker { curveName = _currentCurveInfo.curveName, curveStart = _currentCurveInfo.segmentIndex, curveLength = _currentCurveInfo.segmentCount });

		Vector3[] vertices = h_vertices;
		Vector3[] points = chunkInfo.points;
		Vector3[] normals = chunkInfo.normals;
		// edgeHeightOffset has a negative y, so subtracting it puts vertex 0 edgeHeight above the
		// ground point.
		Vector3 edgeHeightOffset = new Vector3(0.0f, -edgeHeight, edgeDepth);
		Vector3 surfaceHeightOffset = new Vector3(0.0f, surfaceHeight, surfaceDepth);
		Vector3 segmentHeightOffset = new Vector3(0.0f, segmentHeight, segmentDepth);
		// Writes 61 columns but advances the curve only 60 times, so the last sample is taken
		// again as the next chunk's first.
		for (int i = 0; i <= kSegmentsPerChunk; i++) {
			Vector3 point = _currentCurveInfo.CalculatePosition();
			points[i] = point;
			// Vertex 1 is the ground point itself. Vertices 0, 2 and 3 are offset in height and
			// pushed back in z by edgeDepth, surfaceDepth and segmentDepth.
			vertices[i * 4 + 0] = point - edgeHeightOffset;
			vertices[i * 4 + 1] = point;
			vertices[i * 4 + 2] = point - surfaceHeightOffset;
			vertices[i * 4 + 3] = point - segmentHeightOffset;

			if (i != kSegmentsPerChunk) {
				// The curve's end point (local index segmentCount) has just been written. A new
				// curve is started there, and its local index becomes 1 because its index 0 is
				// that same point.
				if (++_currentCurveInfo.localSegmentIndex > _currentCurveInfo.segmentCount) {
					GenerateCurve(point, _currentCurveInfo.segmentIndex + _currentCurveInfo.segmentCount);
					_currentCurveInfo.localSegmentIndex = 1;
					chunkInfo.curveMarkers.Add(new CurveMarker { curveName = _currentCurveInfo.curveName, curveStart = _currentCurveInfo.segmentIndex, curveLength = _currentCurveInfo.segmentCount });
				}
			}
		}

		// Normals use the neighbours on both sides where they exist and the nearest pair at the
		// two ends.
		int length = normals.Length;
		KGeometryUtils.CalculateNormal(points[0], points[1], out normals[0]);
		for (int i = 1; i < length - 1; ++i)
			KGeometryUtils.CalculateNormal(points[i - 1], points[i + 1], out normals[i]);
		KGeometryUtils.CalculateNormal(points[length - 2], points[length - 1], out normals[length - 1]);

		// These per-chunk normals feed the height and normal queries. The mesh gets its own
		// normals from RecalculateNormals.
		chunkInfo.mesh.vertices = vertices;
		chunkInfo.mesh.RecalculateNormals();
		chunkInfo.mesh.RecalculateBounds();
		chunkInfo.gameObject.SetActive(true);

		_inuseChunks.Add(chunkInfo);
		return true;
	}

	/// <summary>
	/// Lays out the first curve and fills every spare chunk. It does nothing while chunks are in
	/// use, so disable this object first to restart the layout.
	/// </summary>
	public void GenerateInitialChunks() {
		if (_inuseChunks.Count > 0)
			return;

		// Resets appearPosition on the initial and random params, the only ones touched here.
		initialTerrainCurveParams.appearPosition = float.MinValue;
		for (int i = 0; i < terrainCurveParamsArray.Length; ++i)
			terrainCurveParamsArray[i].appearPosition = float.MinValue;

		// Chunks returned by OnDisable are still active, so they are hidden here.
		foreach (var chunk in _outuseChunks)
			chunk.gameObject.SetActive(false);

		// match curves in the other layer
		if (matchTerrainLayer != terrainLayer)
			GetTerrainForLayer(matchTerrainLayer).GenerateInitialChunks();

		// The matching layer is built first, so its ground can be sampled for height matching and
		// by the checks in GenerateChunk.
		_chunkIndexOffset = 0;
		_currentCurveParams = initialTerrainCurveParams;
		// The start x is snapped down to a segment boundary, so segment indices and world x agree:
		// index * segmentWidth.
		int startSegmentIndex = Mathf.FloorToInt(this.initialPosition.x / segmentWidth);
		float startX = segmentWidth * startSegmentIndex;
		float startY = this.initialPosition.y;
		Vector3 startPosition = new Vector3(startX, startY, transform.position.z);
		this._startPositionKey = this._curveStartPositionKey = startPosition.x;
		GenerateCurve(startPosition, startSegmentIndex);

		// Stops when the pool is empty or when GenerateChunk refuses; Update retries later.
		while (_outuseChunks.Count > 0) {
			if (!GenerateChunk())
				break;
		}
	}

	public void AddCave(KCave cave) {
		_caves.Add(cave);
	}

	public void RemoveCave(KCave cave) {
		_caves.Remove(cave);
	}

	/// <summary>
	/// Every surface takes part in collision. Surfaces of type kTerrain also take part in the
	/// ground height queries.
	/// </summary>
	public void AddStaticLineCollider(KSurface surface) {
		_surfaces.Add(surface);
		if (surface.terrainType == KTerrainType.kTerrain)
			_terrainSurfaces.Add(surface);
	}

	public void RemoveStaticLineCollider(KSurface surface) {
		_surfaces.Remove(surface);
		if (surface.terrainType == KTerrainType.kTerrain)
			_terrainSurfaces.Remove(surface);
	}

	/// <summary>
	/// Uses only the first cave whose bounds contain x. The point counts as inside when it is at or
	/// below either bottom sample around it.
	/// </summary>
	public bool IsPointInCave(Vector3 pos) {
		for (int i = 0; i < _caves.Count; ++i) {
			KCave cave = _caves[i];
			if (pos.x >= cave.pointsBoundsMin.x && pos.x < cave.pointsBoundsMax.x) {
				// Finds the cave segment under x by offsetting from the first top point, the same
				// way TestCircleCollision does.
				int segment = Mathf.FloorToInt((pos.x - cave.topPoints[0].x) / cave.segmentWidth);
				int next = segment + 1;
				return pos.y <= cave.bottomPoints[segment].y || pos.y <= cave.bottomPoints[next].y;
			}
		}
		return false;
	}

	public bool IsPointAboveCave(Vector3 pos) {
		for (int i = 0; i < _caves.Count; ++i) {
			KCave cave = _caves[i];
			if (pos.x >= cave.pointsBoundsMin.x && pos.x < cave.pointsBoundsMax.x) {
				int segment = Mathf.FloorToInt((pos.x - cave.topPoints[0].x) / cave.segmentWidth);
				int next = segment + 1;
				return pos.y >= cave.topPoints[segment].y || pos.y >= cave.topPoints[next].y;
			}
		}
		return false;
	}

	/// <summary>
	/// Checks only the horizontal bounds, using the integer x.
	/// </summary>
	public bool IsPositionInOrAboveCave(int posX) {
		for (int i = 0; i < _caves.Count; ++i) {
			KCave cave = _caves[i];
			if (posX >= cave.pointsBoundsMin.x && posX < cave.pointsBoundsMax.x) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Measures pos.y above a straight line drawn between the chunk's first and last points, not
	/// above the sampled curve.
	/// </summary>
	public bool GetCameraHeight(Vector3 pos, out float height) {
		height = 0f;

		float floatSegmentIndex = pos.x / segmentWidth;
		int segmentIndex = Mathf.FloorToInt(floatSegmentIndex);
		for (int i = 0; i < _inuseChunks.Count; ++i) {
			ChunkInfo chunkInfo = _inuseChunks[i];
			if (segmentIndex < chunkInfo.endSegmentIndex) {
				if (segmentIndex >= chunkInfo.beginSegmentIndex) {
					Vector3 begin = chunkInfo.points[0];
					Vector3 end = chunkInfo.points[chunkInfo.points.Length - 1];
					float localStep = segmentIndex - chunkInfo.beginSegmentIndex;
					// For example, segment 125.5 in a chunk starting at 120 gives (5 + 0.5) / 60,
					// about 0.09 of the way along.
					float lerp = (localStep + (floatSegmentIndex - segmentIndex)) / (chunkInfo.points.Length - 1);
					Vector3 intersection = Vector3.Lerp(begin, end, lerp);
					height = pos.y - intersection.y;
				}
				// True whenever a chunk ends past the segment. If the segment is before that
				// chunk's start, height stays 0.
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Converts a segment index to world x and then uses the float overload.
	/// </summary>
	public bool GetGroundHeight(int segment, out float height) {
		float x = segment * segmentWidth;
		return GetGroundHeight(x, out height);
	}

	/// <summary>
	/// Checks the static surfaces first and falls back to the chunk curve; false only when neither
	/// covers x.
	/// </summary>
	public bool GetGroundHeight(float x, out float height) {
		height = 0.0f;

		Vector3 p = Vector3.zero;
		if (FindLineInterceptionAtPosition(x, ref p)) {
			height = p.y;
			return true;
		}

		return false;
	}

	public bool GetGroundHeight(Vector3 pos, out float height) {
		height = 0.0f;

		Vector3 p = Vector3.zero;
		if (FindLineInterceptionAtPosition(pos.x, ref p)) {
			height = p.y;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Like GetGroundHeight, but also returns a normal. It defaults to Vector3.up when nothing is
	/// found.
	/// </summary>
	public bool GetHeightAndNormal(float x, out float height, out Vector3 normal) {
		height = 0.0f;
		normal = Vector3.up;

		Vector3 p = Vector3.zero;
		if (FindLineInterceptionAtPosition(x, ref p, ref normal)) {
			height = p.y;
			return true;
		}

		return false;
	}

	public bool GetHeightAndNormal(Vector3 pos, out float height, out Vector3 normal) {
		height = 0.0f;
		normal = Vector3.up;

		Vector3 p = Vector3.zero;

		if (FindLineInterceptionAtPosition(pos.x, ref p, ref normal)) {
			height = p.y;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Ignores the registered surfaces and reads only the generated chunk curve.
	/// </summary>
	public bool GetGroundHeightAndNormal(float x, out float height, out Vector3 normal) {
		height = 0.0f;
		normal = Vector3.up;

		Vector3 p = Vector3.zero;
		if (FindLineInterceptionAtPositionOnlyTerrain(x, ref p, ref normal)) {
			height = p.y;
			return true;
		}

		return false;
	}

	public bool GetGroundHeightAndNormal(Vector3 pos, out float height, out Vector3 normal) {
		height = 0.0f;
		normal = Vector3.up;

		Vector3 p = Vector3.zero;
		if (FindLineInterceptionAtPositionOnlyTerrain(pos.x, ref p, ref normal)) {
			height = p.y;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Static kTerrain surfaces take precedence over the generated ground. The first surface span
	/// that strictly contains x wins.
	/// </summary>
	private bool FindLineInterceptionAtPosition(float x, ref Vector3 intersection) {
		for (int i = 0; i < _terrainSurfaces.Count; i++) {
			KSurface surface = _terrainSurfaces[i];
			Vector2[] points = surface.points;
			for (int j = 0, length = points.Length - 1; j < length; ++j) {
				Vector2 begin = points[j];
				Vector2 end = points[j + 1];
				// Strict comparisons mean an x exactly on a surface point does not match here, so
				// it falls through to the chunk curve.
				if (x > begin.x && x < end.x) {
					intersection = Vector3.Lerp(begin, end, (x - begin.x) / (end.x - begin.x));
					return true;
				}
			}
		}

		// For example, with segmentWidth 1, x = 125.4 in a chunk starting at 120 gives local index
		// 5 and blends points 5 and 6 by 0.4.
		float floatSegmentIndex = x / segmentWidth;
		int segmentIndex = Mathf.FloorToInt(floatSegmentIndex);
		for (int i = 0; i < _inuseChunks.Count; ++i) {
			ChunkInfo chunkInfo = _inuseChunks[i];
			if (segmentIndex < chunkInfo.endSegmentIndex) {
				// An x before the first chunk that ends past it is clamped to that chunk's first
				// point.
				if (segmentIndex < chunkInfo.beginSegmentIndex) {
					segmentIndex = chunkInfo.beginSegmentIndex;
					floatSegmentIndex = segmentIndex;
				}
				// localIndex is at most 59, so localIndex + 1 stays within the 61 samples.
				int localIndex = segmentIndex - chunkInfo.beginSegmentIndex;
				float lerp = floatSegmentIndex - segmentIndex;
				intersection = Vector3.Lerp(chunkInfo.points[localIndex], chunkInfo.points[localIndex + 1], lerp);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same search as the overload above, but also returns a normal. On a surface the normal comes
	/// from the segment's two points; on a chunk it blends the stored sample normals.
	/// </summary>
	private bool FindLineInterceptionAtPosition(float x, ref Vector3 intersection, ref Vector3 normal) {
		for (int i = 0; i < _terrainSurfaces.Count; i++) {
			KSurface surface = _terrainSurfaces[i];
			Vector2[] points = surface.points;
			for (int j = 0, length = points.Length - 1; j < length; ++j) {
				Vector2 begin = points[j];
				Vector2 end = points[j + 1];
				if (x > begin.x && x < end.x) {
					intersection = Vector3.Lerp(begin, end, (x - begin.x) / (end.x - begin.x));
					KGeometryUtils.CalculateNormal(begin, end, out normal);
					return true;
				}
			}
		}

		float floatSegmentIndex = x / segmentWidth;
		int segmentIndex = Mathf.FloorToInt(floatSegmentIndex);
		for (int i = 0; i < _inuseChunks.Count; ++i) {
			ChunkInfo chunkInfo = _inuseChunks[i];
			if (segmentIndex < chunkInfo.endSegmentIndex) {
				if (segmentIndex < chunkInfo.beginSegmentIndex) {
					segmentIndex = chunkInfo.beginSegmentIndex;
					floatSegmentIndex = segmentIndex;
				}
				int localIndex = segmentIndex - chunkInfo.beginSegmentIndex;
				float lerp = floatSegmentIndex - segmentIndex;
				intersection = Vector3.Lerp(chunkInfo.points[localIndex], chunkInfo.points[localIndex + 1], lerp);
				normal = Vector3.Lerp(chunkInfo.normals[localIndex], chunkInfo.normals[localIndex + 1], lerp);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The chunk-curve part of FindLineInterceptionAtPosition, without the static surfaces.
	/// </summary>
	private bool FindLineInterceptionAtPositionOnlyTerrain(float x, ref Vector3 intersection) {
		float floatSegmentIndex = x / segmentWidth;
		int segmentIndex = Mathf.FloorToInt(floatSegmentIndex);
		for (int i = 0; i < _inuseChunks.Count; ++i) {
			ChunkInfo chunkInfo = _inuseChunks[i];
			if (segmentIndex < chunkInfo.endSegmentIndex) {
				if (segmentIndex < chunkInfo.beginSegmentIndex) {
					segmentIndex = chunkInfo.beginSegmentIndex;
					floatSegmentIndex = segmentIndex;
				}
				int localIndex = segmentIndex - chunkInfo.beginSegmentIndex;
				float lerp = floatSegmentIndex - segmentIndex;
				intersection = Vector3.Lerp(chunkInfo.points[localIndex], chunkInfo.points[localIndex + 1], lerp);
				return true;
			}
		}

		return false;
	}

	private bool FindLineInterceptionAtPositionOnlyTerrain(float x, ref Vector3 intersection, ref Vector3 normal) {
		float floatSegmentIndex = x / segmentWidth;
		int segmentIndex = Mathf.FloorToInt(floatSegmentIndex);
		for (int i = 0; i < _inuseChunks.Count; ++i) {
			ChunkInfo chunkInfo = _inuseChunks[i];
			if (segmentIndex < chunkInfo.endSegmentIndex) {
				if (segmentIndex < chunkInfo.beginSegmentIndex) {
					segmentIndex = chunkInfo.beginSegmentIndex;
					floatSegmentIndex = segmentIndex;
				}
				int localIndex = segmentIndex - chunkInfo.beginSegmentIndex;
				float lerp = floatSegmentIndex - segmentIndex;
				intersection = Vector3.Lerp(chunkInfo.points[localIndex], chunkInfo.points[localIndex + 1], lerp);
				normal = Vector3.Lerp(chunkInfo.normals[localIndex], chunkInfo.normals[localIndex + 1], lerp);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Resolves contact by pushing vertically instead of sweeping. It acts only when the circle's
	/// bottom is below the ground and the velocity points into the surface.
	/// </summary>
	public bool SnapToSurface(Vector3 p, float r, Vector3 v, ref KCollision ci) {
		float surfaceY;
		Vector3 surfaceNormal;
		if (GetHeightAndNormal(p, out surfaceY, out surfaceNormal)) {
			float distance = p.y - surfaceY - r;
			if (distance < 0.0f && Vector3.Dot(v, surfaceNormal) < 0.0f) {
				// Dividing r by normal.y lifts the centre enough on a slope that its distance
				// along the normal is r.
				ci.position = new Vector3(p.x, surfaceY + r / surfaceNormal.y, p.z);
				ci.normal = surfaceNormal;
				ci.distance = -distance;
				ci.surfaceInfo = _surfaceInfo;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sweeps a circle of radius r from p along v * dt. It gathers up to four hits from static
	/// surfaces, then caves, then chunk segments, and keeps only hits nearer than the distance ci
	/// already holds. The nearest kept hit is copied into ci; if ci is still invalid, a vertical
	/// snap is tried.
	/// </summary>
	public bool TestCircleCollision(Vector3 p, float r, Vector3 v, float dt, int pl, ref KCollision ci) {
		if (_inuseChunks.Count == 0)
			return false;

		// Off-screen bodies get only the cheap snap test, and are marked not visible.
		if (!KGameCamera.IsPointVisible(p)) {
			ci.visible = false;
			return SnapToSurface(p, r, v, ref ci);
		}

		int j = 0;
		segmentContacts[j].Invalidate();

		float speed = v.magnitude;

		// The sweep's bounding box is the start and end positions widened by r, used to reject
		// whole surfaces and to choose a segment range.
		float dist = speed * dt;
		Vector2 dir = (Vector2) v.normalized;
		Vector2 next = p + v * dt;
		Vector2 min = Vector2.Min(p, next) - new Vector2(r, r);
		Vector2 max = Vector2.Max(p, next) + new Vector2(r, r);
		/////
		for (int i = 0; i < _surfaces.Count; ++i) {
			KSurface surface = _surfaces[i];
			// Surfaces are skipped unless their player mask shares a bit with pl and the body is
			// at least as fast as the surface's minSpeed.
			if ((pl & (int) surface.playerLayerMask) == 0)
				continue;
			if (speed < surface.minSpeed)
				continue;
			Vector2 surfaceMin = surface.pointsBoundsMin;
			Vector2 surfaceMax = surface.pointsBoundsMax;
			if (min.x > surfaceMax.x || max.x < surfaceMin.x || min.y > surfaceMax.y || max.y < surfaceMin.y)
				continue;
			Vector2[] points = surface.points;
			for (int k = 0, length = points.Length - 1; k < length; ++k) {
				bool lastFlag = surface.usePoint;
				// Each hit is written into segmentContacts[j]. Keeping it means moving j on and
				// clearing the next slot; otherwise that slot is overwritten by the next test.
				if (KGeometryUtils.CircleLinePointIntersection(points[k], points[k + 1], p, r, dir, dist, lastFlag, ref segmentContacts[j])) {
					if (segmentContacts[j].distance < ci.distance) {
						segmentContacts[j].surfaceInfo = surface.surfaceInfo;
						if (++j >= kMaxSegmentContacts)
							break;
						segmentContacts[j].Invalidate();
					}
				}
			}
			if (j >= kMaxSegmentContacts)
				break;
		}
		/////
		if (j < kMaxSegmentContacts) {
			// Each cave's bottom line is tested only for segments whose top line gave no hit. The
			// bottom points are passed in reverse order.
			for (int i = 0; i < _caves.Count; ++i) {
				KCave cave = _caves[i];
				int pointCount = cave.pointCount;
				if (pointCount == 0)
					continue;
				Vector3[] topPoints = cave.topPoints;
				// The segment range is clamped to 0 through pointCount - 2, so k + 1 stays a valid
				// point index.
				int begin = Mathf.Max(0, Mathf.FloorToInt((min.x - topPoints[0].x) / cave.segmentWidth));
				int end = Mathf.Min(pointCount - 2, Mathf.CeilToInt((max.x - topPoints[0].x) / cave.segmentWidth));
				for (int k = begin; k <= end; ++k) {
					// The point-contact flag is set only for the first top segment of each cave.
					bool lastFlag = k == 0;
					if (KGeometryUtils.CircleLinePointIntersection(topPoints[k], topPoints[k + 1], p, r, dir, dist, lastFlag, ref segmentContacts[j])) {
						if (segmentContacts[j].distance < ci.distance) {
							if (++j >= kMaxSegmentContacts)
								break;
							segmentContacts[j].Invalidate();
						}
					} else {
						Vector3[] points = cave.bottomPoints;
						if (KGeometryUtils.CircleLineIntersection(points[k + 1], points[k], p, r, dir, dist, ref segmentContacts[j])) {
							if (segmentContacts[j].distance < ci.distance) {
								if (++j >= kMaxSegmentContacts)
									break;
								segmentContacts[j].Invalidate();
							}
						}
					}
				}
				if (j >= kMaxSegmentContacts)
					break;
			}
		}
		/////

		int beginSegmentIndex = Mathf.FloorToInt(min.x / segmentWidth);
		int endSegmentIndex = Mathf.CeilToInt(max.x / segmentWidth);

		// Chunk segments are walked from the box's left edge to its right edge. The walk moves to
		// the next chunk after each chunk's last segment and stops when the chunks run out.
		int chunkIndex = FindChunkForSegment(beginSegmentIndex);
		if (chunkIndex != -1 && j < kMaxSegmentContacts) {
			for (int i = beginSegmentIndex; i <= endSegmentIndex; ++i) {
				if (chunkIndex >= _inuseChunks.Count)
					break;
				ChunkInfo chunkInfo = _inuseChunks[chunkIndex];
				int localIndex = i - chunkInfo.beginSegmentIndex;
				if (KGeometryUtils.CircleLineIntersection(
					chunkInfo.points[localIndex], chunkInfo.points[localIndex + 1],
					p, r, dir, dist,
					ref segmentContacts[j])
				) {
					if (segmentContacts[j].distance < ci.distance) {
						segmentContacts[j].surfaceInfo = this._surfaceInfo;
						if (++j >= kMaxSegmentContacts)
							break;
						segmentContacts[j].Invalidate();
					}
				}
				if (i >= chunkInfo.endSegmentIndex - 1)
					chunkIndex++;
			}
		}
		/////
		if (j > 0) {
			// Picks the nearest contact. A contact without usePoint also replaces an earlier
			// choice that has it, even if it is farther away.
			int definiteIndex = -1;
			float resultDistance = float.MaxValue;
			for (int i = 0; i < j; ++i) {
				if (segmentContacts[i].distance < resultDistance || (!segmentContacts[i].usePoint && segmentContacts[definiteIndex].usePoint)) {
					resultDistance = segmentContacts[i].distance;
					definiteIndex = i;
				}
			}
			if (definiteIndex != -1)
				ci = segmentContacts[definiteIndex];
		}
		/////
		if (ci.IsValid())
			return true;

		// Reached when no contact was kept, so vertical snapping still gets a chance.
		return SnapToSurface(p, r, v, ref ci);
	}

	/// <summary>
	/// Registers this instance for its layer, finds its surface info, and sets the segment counts
	/// used to size the pool in Start.
	/// </summary>
	void Awake() {
		terrainGameObjs[(int) terrainLayer] = this;
		this._surfaceInfo = GetComponent<KSurfaceInfo>();
		CheckParams();
	}

	// Use this for initialization
	void Start() {

		// With the values from CheckParams, (1080 + 120) / 60 = 20 chunks are pooled.
		int chunkPairForLookAhead = (lookAheadSegmentCount + cullBehindSegmentCount) / kSegmentsPerChunk;

		for (int i = 0; i < chunkPairForLookAhead; i++)
			CreateChunk();

		// Without distance mode, finalPosition.x is float.MaxValue, so the final curve params are
		// never chosen by distance.
		finalPosition.x = float.MaxValue;
		if (KGameMode.Instance && KGameMode.Instance.IsDistanceMode()) {
			finalPosition.x = KGameMode.Instance.requiredDistance;
		}

		GenerateInitialChunks();
	}

	/// <summary>
	/// Returns all chunks to the pool and drops caves and surfaces, so GenerateInitialChunks can
	/// run again.
	/// </summary>
	void OnDisable() {
		_outuseChunks.AddRange(_inuseChunks);
		_inuseChunks.Clear();
		_caves.Clear();
		_surfaces.Clear();
	}

	// Update is called once per frame
	void Update() {

		// Nothing is generated until GenerateInitialChunks has placed at least one chunk.
		if (_inuseChunks.Count == 0)
			return;

		Camera camera = KGameCamera.GameCamera;
		float zDistance = transform.position.z - camera.transform.position.z;
		// Viewport x of 1.5 is half a screen past the right edge of the camera at this terrain's
		// depth.
		int wantSegmentIndex = Mathf.FloorToInt(camera.ViewportToWorldPoint(new Vector3(1.5f, 0.0f, zDistance)).x / segmentWidth);

		// Builds at most one chunk per frame once that point comes within lookAheadSegmentCount of
		// the last chunk's start.
		if (wantSegmentIndex > _inuseChunks[_inuseChunks.Count - 1].beginSegmentIndex - lookAheadSegmentCount) {
			GenerateChunk();
		}

		wantSegmentIndex = Mathf.FloorToInt(camera.ViewportToWorldPoint(new Vector3(-0.5f, 0.0f, zDistance)).x / segmentWidth);
		// Recycles at most one chunk per frame: the front chunk goes once the point half a screen
		// left of the view is cullBehindSegmentCount segments past its end.
		if (wantSegmentIndex > _inuseChunks[0].endSegmentIndex + cullBehindSegmentCount) {
			_inuseChunks[0].gameObject.SetActive(false);
			_outuseChunks.Add(_inuseChunks[0]);
			_inuseChunks.RemoveAt(0);
			_chunkIndexOffset++;
		}
	}

	/// <summary>
	/// Returns null for a layer whose instance has not run Awake yet.
	/// </summary>
	public static KTerrain GetTerrainForLayer(KTerrainLayer terrainLayer) {
		return terrainGameObjs[(int) terrainLayer];
	}
}

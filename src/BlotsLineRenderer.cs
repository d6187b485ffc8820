/*
 * Builds and keeps up to date a 2D ribbon mesh along a polyline of points, and assigns it to the
 * MeshFilter. Setters only record what changed through SetState, which raises an ordered dirty
 * level. Nothing is rebuilt until ManualUpdate calls CleanDirty, which regenerates just UVs, just
 * colors, both, all per-point data, or the whole buffer and triangle set. Each point owns four
 * vertices, its lo/ro offset pair written twice, so the quad before a point and the quad after it
 * can carry different U values at the joint. The mesh is serialized with the component, and in the
 * editor it is replaced if another renderer already uses it.
 */
using UnityEngine;
using System;

[ExecuteInEditMode, RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class BlotsLineRenderer : MonoBehaviour
{
	[HideInInspector, SerializeField]
	private Vector2 [] _points;

	[HideInInspector, SerializeField]
	private float path_length;

	[HideInInspector, SerializeField]
	private float _width = 0.1f;
	public float width{
		get { return _width ; }
		set {
			if( value > 0 && value != _width) {
				_width = value;
				SetState(State.DirtyPositions);
			}
		}
	}

	[SerializeField, HideInInspector]
	private bool _closed;
	public bool closed {
		get { return _closed ; }
		set {
			if(_closed != value) {
				_closed = value;
				SetState(State.DirtyPositions);
			}
		}
	}

	[SerializeField, HideInInspector]
	private float _vOffset;

	[SerializeField, HideInInspector]
	private bool _manualUV;
	public bool manualUV {
		get { return _manualUV ; }
		set {
			if(_manualUV != value) {
				_manualUV = value;
				SetState(State.DirtyUVs);
			}
		}
	}

	[HideInInspector, SerializeField]
	private int _manualUVDivisions = 16;
	public int manualUVDivisions {
		get { return _manualUVDivisions ; }
		set {
			if(value > 0 && value != _manualUVDivisions) {
				_manualUVDivisions = value;
				SetState(State.DirtyUVs);
			}
		}
	}

	[HideInInspector, SerializeField]
	private int _manualUVSlectedDivision;
	public int manualUVSelectedDivision {
		get { return _manualUVSlectedDivision ; }
		set {
			if(value != _manualUVSlectedDivision) {
				_manualUVSlectedDivision = value;
				SetState(State.DirtyUVs);
			}
		}
	}

	[SerializeField, HideInInspector]
	private float _uScale = 1.0f;
	public float uScale {
		get { return _uScale ; }
		set {
			if(value > 0 && value != _uScale) {
				_uScale = value;
				SetState(State.DirtyUVs);
			}
		}
	}

	[SerializeField, HideInInspector]
	private Mesh mesh;

	[SerializeField, HideInInspector]
	private Color [] _vertexColors = new [] {Color.green, Color.red} ;
	public Color[] vertexColors { get { return _vertexColors ;} set { _vertexColors = value; SetState (State.DirtyColors) ; } }

	[SerializeField, HideInInspector]
	private State state = State.DirtyAll ;

	private Vector3 [] vertices;
	private Vector2 [] uvs;
	private Color [] colors;

	public float vOffset{
		get { return _vOffset; }
		set {
			if(value != _vOffset) {
				_vOffset = Mathf.Clamp01(value);
				SetState (State.DirtyUVs);
			}
		}
	}

	/// <summary>
	/// Order matters: SetState compares levels with &lt;, so each later level covers the work of
	/// the earlier ones. The one exception is that DirtyUVs and DirtyColors merge into
	/// DirtyUVsColors.
	/// </summary>
	private enum State {
		NotDirty,
		DirtyUVs,
		DirtyColors,
		DirtyUVsColors,
		DirtyPositions,
		DirtyAll
	}

	public Vector2[] points {
		get { return _points; } 
		set 
		{
			
			// Rejected input leaves the previous points and dirty state untouched.
			if(value == null || value.Length < 2){
				Debug.LogError("Dont set null or few points for my BlotRenderer!");
				return;
			}

			// With the same point count, the existing buffers and triangles still fit, so only
			// per-point data is rebuilt. A first assignment or any change of count forces
			// DirtyAll.
			if(_points != null && _points.Length == value.Length && state <= State.DirtyPositions) {
				SetState(State.DirtyPositions);
			} else {
				SetState(State.DirtyAll);
			}

			_points = value;

			UpdateLength ();
		}
	}

	/// <summary>
	/// Sums consecutive segment lengths, with no closing segment back to the first point. For
	/// example, (0,0),(3,4),(3,10) gives 5 + 6 = 11. The total is the last point's U and the
	/// denominator of the color fraction.
	/// </summary>
	private void UpdateLength(){
		path_length = 0;
		for(int i = 0; i < _points.Length - 1; i++){
			Vector2 a = _points[i];
			Vector2 b = _points[i + 1];
			Vector2 diff = b - a;
			float diff_m = diff.magnitude;
			path_length += diff_m;
		}
	}
	
	/// <summary>
	/// Refills the working arrays from the serialized mesh. This lets a UV-only or color-only
	/// rebuild after loading find buffers of the right size, and lets ShiftUVsAt read current
	/// vertex positions.
	/// </summary>
	private void RestoreCache () {
		vertices = mesh.vertices;
		uvs = mesh.uv;
		colors = mesh.colors;
	}
	
	private void CreateNewMesh () {
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		meshFilter.mesh = mesh = new Mesh();
		mesh.name = name + "_msh_" + UnityEngine.Random.Range(0, 10000);
	}
	
	/// <summary>
	/// Compares by reference against every loaded BlotsLineRenderer; the mesh is unique if no other
	/// one holds it.
	/// </summary>
	private bool IsUnique (Mesh mesh) {
		var a = FindObjectsOfType<BlotsLineRenderer>();
		foreach (var c in a) {
			if (c != this && c.mesh == mesh) {
				return false;
			}
		}
		return true;
	}
	
	private void Awake () {
		// Outside the editor the serialized mesh is reused as is; nothing is created or rebuilt
		// here.
		if (!UnityEngine.Application.isEditor) {
			if(mesh) {
				RestoreCache ();
			}
			return;
		}
		
		if (mesh){
			if(IsUnique (mesh)) {
				RestoreCache();
				return ;
			}
			// Another renderer shares this mesh, so this one gets its own mesh and rebuilds it at
			// once from its serialized points.
			CreateNewMesh ();
			state = State.DirtyAll;
			ManualUpdate ();
			return ;
		}
		// A fresh mesh is marked DirtyAll and is filled on the next ManualUpdate.
		CreateNewMesh ();
		state = State.DirtyAll;
	}
	
	public void ManualUpdate(){
		if( _points == null || _points.Length < 2){
			// Marking DirtyAll means that once valid points arrive, buffers and triangles are
			// rebuilt rather than patched.
			state = State.DirtyAll ; 
			return ;
		}
		
		// The dirty state is kept, so pending changes apply on a later call once a mesh exists.
		if(!mesh){
			Debug.Log("Manual update failed because no mesh yet");
			return ;
		}
		
		if(state != State.NotDirty){
			CleanDirty();
		}
	}
	
	private void OnDestroy () {
		DestroyImmediate (mesh);
	}

	/// <summary>
	/// For example, DirtyUVs then DirtyColors yields DirtyUVsColors. DirtyPositions then
	/// DirtyColors stays DirtyPositions, since that rebuild already covers colors.
	/// </summary>
	private void SetState(State newState){
		if(state == State.DirtyUVs && newState == State.DirtyColors || state == State.DirtyColors && newState == State.DirtyUVs) {
			state = State.DirtyUVsColors;
			return;
		}
		if(state < newState) state = newState;
	}

	private void CreateIndexes(){
		int l = _points.Length;
		// Two triangles per segment at three indices each, so 3 points give 12 indices.
		int[] tr = new int[(l - 1) *3 * 2];

		for(int i = 0; i < l - 1; i++){
			int ind = i * 6;
			// Segment i joins the second pair of point i (4i+2, 4i+3) to the first pair of point
			// i+1 (4i+4, 4i+5). For example, i = 0 gives triangles 2,4,3 and 5,3,4. Point 0's
			// first pair and the last point's second pair are never referenced.
			int v = 2 + i * 4;
			tr[ind] = 0 + v;
			tr[ind+1] = 2 + v;
			tr[ind+2] = 1 + v;
			tr[ind+3] = 3 + v;
			tr[ind+4] = 1 + v;
			tr[ind+5] = 2 + v;
		}

		mesh.triangles = tr;
	}

	private void CreateBuffers(){
		int l = _points.Length;
		int quadCount = l * 4;
		vertices = new Vector3[quadCount];
		uvs = new Vector2[quadCount];
		colors = new Color[quadCount ];
		// Clear also drops the old triangles, so CreateIndexes must run after the new vertices are
		// assigned.
		mesh.Clear ();
	}

	private void CalcUVsAt(int i , float path_so_far){
		int ind = i * 4;
		int i0 = ind + 0;
		int i1 = ind + 1;
		int i2 = ind + 2;
		int i3 = ind + 3;

		// V spans one band of the texture. With 4 divisions and division 1 selected, V runs from
		// 0.25 to 0.5.
		uvs[i0].y = 1.0f / manualUVDivisions * manualUVSelectedDivision;
		uvs[i1].y = 1.0f / manualUVDivisions * (manualUVSelectedDivision + 1);

		// U grows with distance along the path, scaled by uScale and shifted by vOffset. Both
		// pairs start equal, and ShiftUVsAt may pull them apart.
		uvs[i0].x = uvs[i1].x = (_uScale * path_so_far) + _vOffset;
		
		uvs[i2] = uvs[i0];
		uvs[i3] = uvs[i1];
	}

	private void ShiftUVsAt(int i , Vector2 segment){
		int ind = i * 4;
		int i0 = ind + 0;
		int i1 = ind + 1;
		int i2 = ind + 2;
		int i3 = ind + 3;

		// d is the distance from the point to its lo vertex, measured along the incoming segment
		// and scaled by uScale. It reads the vertices array, so positions must already be written,
		// and CalcUVsAt must run first because this adds to its result.
		float d = (Vector2.Dot(segment, (Utils.ToVector2(vertices[i0]) - _points[i])) / segment.magnitude) * _uScale;
		// The incoming quad's pair gets lo +d and ro -d, and the outgoing pair gets the reverse.
		uvs[i0].x += d;
		uvs[i1].x -= d;
		uvs[i2].x -= d;
		uvs[i3].x += d;
	}
	private void CalcColorsAt(int i , float path_so_far){
		int ind = i * 4;
		int i0 = ind + 0;
		int i1 = ind + 1;
		int i2 = ind + 2;
		int i3 = ind + 3;
		// One color per point, sampled from vertexColors at its fraction of path_length: 0 at the
		// first point, 1 at the last.
		colors[i0] = colors[i1] = colors[i2] = colors[i3] = Utils.MultiLerp(_vertexColors, path_so_far / path_length);
	}

	private void CalculateVertexAt(int i , Vector2 lo , Vector2 ro){
		int ind = i * 4;
		int i0 = ind + 0;
		int i1 = ind + 1;
		int i2 = ind + 2;
		int i3 = ind + 3;
		vertices[i0] = lo;
		vertices[i1] = ro;
		vertices[i2] = lo;
		vertices[i3] = ro;
	}

	private void CreateUVs() {
		int l = _points.Length;
		float path_so_far = 0 ;
		CalcUVsAt(0 , path_so_far);
		
		for(int i = 1; i < l - 1; i++){
			Vector2 diff = _points[i] - _points[i - 1];
			path_so_far += diff.magnitude;
			CalcUVsAt(i , path_so_far);
			ShiftUVsAt(i , diff);
		}
		
		CalcUVsAt(l - 1, path_length);
		// A closed line also shifts both end points; point 0 is measured against the vector from
		// the second-to-last point to point 0.
		if(closed) ShiftUVsAt(l - 1, _points[l - 1] - _points[l - 2]);
		if(closed) ShiftUVsAt(0, _points[0] - _points[l - 2]);
		mesh.uv = uvs;
	}
	private void CreateColors() {
		float path_so_far = 0 ;
		CalcColorsAt(0,path_so_far);
		
		// No shift is needed here, so one loop covers every point including the last.
		for(int i = 1; i < _points.Length; i++){

			path_so_far += (_points[i] - _points[i - 1]).magnitude;
			CalcColorsAt(i, path_so_far);
		}
		mesh.colors = colors;
	}

	private void CreateUVsColors() {

		int l = _points.Length;
		float path_so_far = 0 ;
		CalcUVsAt(0, path_so_far);
		CalcColorsAt(0, path_so_far);
		
		for(int i = 1; i < l - 1; i++){

			Vector2 diff = _points[i] - _points[i - 1];
			path_so_far += diff.magnitude;

			CalcUVsAt(i, path_so_far);
			ShiftUVsAt(i, diff);

			CalcColorsAt(i, path_so_far);

		}
		
		CalcUVsAt(l - 1, path_length);
		CalcColorsAt(l - 1, path_length);

		if(closed) ShiftUVsAt(l - 1, _points[l - 1] - _points[l - 2]);
		if(closed) ShiftUVsAt(0, _points[0] - _points[l - 2]);
		mesh.uv = uvs;
		mesh.colors = colors;
	}

	private void CreateUVsColorsPositions () {

		// offsets[0] and offsets[1] give each point's lo and ro positions.
		Vector2[][] offsets = Utils.GenerateTwoOffsets(_points, _width, _closed) ;
		
		int l = _points.Length;
		float path_so_far = 0 ;
		CalculateVertexAt(0 , offsets[0][0], offsets[1][0] );
		CalcUVsAt(0, path_so_far);
		CalcColorsAt(0, path_so_far);
		
		for(int i = 1; i < l - 1; i++){
			Vector2 diff = _points[i] - _points[i - 1];
			path_so_far += diff.magnitude;
			
			// Vertices are written before ShiftUVsAt reads them.
			CalculateVertexAt(i, offsets[0][i], offsets[1][i] );
			CalcUVsAt(i, path_so_far);
			ShiftUVsAt(i, diff);

			CalcColorsAt(i, path_so_far);

		}
		
		CalculateVertexAt(l - 1 , offsets[0][l - 1], offsets[1][l - 1] );
		CalcUVsAt(l - 1, path_length);
		CalcColorsAt(l - 1, path_length);

		if(closed) ShiftUVsAt(l - 1, _points[l - 1] - _points[l - 2]);
		if(closed) ShiftUVsAt(0, _points[0] - _points[l - 2]);
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.colors = colors;
	}

	/// <summary>
	/// Bounds and normals change only with positions, so only the two position cases call this.
	/// </summary>
	private void RecalculateBounds(){
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();
	}

	/// <summary>
	/// Runs the cheapest rebuild that covers the recorded level, then marks the mesh clean.
	/// </summary>
	private void CleanDirty () {
		switch(state){
		case State.NotDirty:
			break;
		case State.DirtyUVs:
			CreateUVs();
			break;
		case State.DirtyColors:
			CreateColors();
			break;
		case State.DirtyUVsColors:
			CreateUVsColors();
			break;
		case State.DirtyPositions:
			CreateUVsColorsPositions();
			RecalculateBounds();
			break;
		case State.DirtyAll:
			// Order: size buffers and clear, fill vertices, add triangles that index them, then
			// bounds and normals.
			CreateBuffers();
			CreateUVsColorsPositions();
			CreateIndexes();
			RecalculateBounds();
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
		state = State.NotDirty;
	}
}

/*
 * Builds a procedural ring mesh: a wall at outer radius radius1 and one at inner radius radius0,
 * joined by flat top and bottom caps, and optionally cut open by a slice angle in degrees. Awake
 * binds the MeshFilter's shared mesh. The baseObjects overloads and the two UpdateMesh methods set
 * fields and then call GenerateGeometry, which clears that mesh and refills its vertices, normals,
 * uvs and triangles from scratch. Arrays are laid out as outer wall, inner wall, top cap, bottom
 * cap, then eight extra vertices that close the cut ends when there is a cut.
 */
using UnityEngine;

public class RingObject : MonoBehaviour
{
	private delegate void ThisUpdate();

	public enum NormalsType
	{
		Vertex,
		Face
	}

	public enum PivotPosition
	{
		Botttom,
		Center,
		Top
	}

	private ThisUpdate thisUpdate;
    public bool flatNormals;
    public float radius0;
    public float radius1;
    public float height;
    /// <summary>
    /// Segment count for a full circle; it is clamped to 3..100 when building, so values above 100
    /// add no detail.
    /// </summary>
    public int sides;
    public int heightSegments;
    /// <summary>
    /// Cut-away angle in degrees. GenerateGeometry clamps it to 0..360 for building, but this field
    /// keeps whatever value was assigned.
    /// </summary>
    public float slice;
    private float oldSlice;
    private float slice_increaseCounter;

    private bool isRotateOnScale;
    private Vector3 _oldAngles;
	private Vector3 _newAngles;
	public bool radialMapping;
	public PivotPosition _pivotpos;
	public NormalsType _normalType;
    private MeshFilter meshFilter;
    private Mesh mesh;

	/// <summary>
	/// Creates an empty Mesh when the filter has none; otherwise the existing shared mesh object is
	/// edited in place, so every filter sharing it sees the new geometry. For an active object
	/// Awake runs during Instantiate, so callers can build right after instantiating.
	/// </summary>
	private void Awake ()
	{
		meshFilter = GetComponent<MeshFilter> ();
		if (meshFilter.sharedMesh == null) {
			meshFilter.sharedMesh = new Mesh ();
		}

		mesh = meshFilter.sharedMesh;
	}

	/// <summary>
	/// Sets both radii, derives the side count from the outer radius and builds with an absolute
	/// slice, keeping the current height. Example: outer radius 5 gives 60 + 50 = 110 sides, which
	/// GenerateGeometry clamps to 100.
	/// </summary>
	public void baseObjects(float _innerRadius, float _outerradius, float slicefactor){
		radius0 = _innerRadius;
		radius1 = _outerradius;
        sides = 60 + (int)(_outerradius * 10f);
		UpdateMesh_New(slicefactor);
	}

	/// <summary>
	/// Same as the overload above, but it also sets height before building; a height of 0 gives a
	/// flat annulus with zero-height walls.
	/// </summary>
	public void baseObjects(float _innerRadius, float _outerradius, float slicefactor,float _height){
		radius0 = _innerRadius;
		radius1 = _outerradius;
        sides = 60 + (int)(_outerradius * 10f);
        height = _height;
        UpdateMesh_New(slicefactor);
	}
	                         

	/// <summary>
	/// Relative update: builds with the stored slice plus _slice, then stores the sum. Example:
	/// slice 30 and _slice 15 build and store 45. The stored sum is not clamped, so once it passes
	/// 360 further increases change nothing.
	/// </summary>
	public void UpdateMesh (float _slice)
	{
		float _newSlice = slice + _slice;

		GenerateGeometry (mesh, radius0, radius1, height, sides, heightSegments, _newSlice, radialMapping, _normalType, _pivotpos);
		slice = _newSlice;
	}

	/// <summary>
	/// Absolute update: replaces slice first, then builds with it.
	/// </summary>
	public void UpdateMesh_New (float _slice)
	{
		slice = _slice;
		GenerateGeometry (mesh, radius0, radius1, height, sides, heightSegments, slice, radialMapping, _normalType, _pivotpos);
	}

	/// <summary>
	/// The parameters shadow the fields of the same names, and no field is read or changed here.
	/// The ring lies around the local Y axis in the XZ plane, with walls rising along +Y from
	/// pivotPos.
	/// </summary>
	public void GenerateGeometry (Mesh mesh, float radius0, float radius1, float height, int sides, int heightSegments, float slice, bool radialMapping, NormalsType normalsType, PivotPosition pivotPosition)
	{
		// Segments
		radius0 = Mathf.Clamp (radius0, 0, 100);
		radius1 = Mathf.Clamp (radius1, 0, 100);
		height = Mathf.Clamp (height, 0, 1000);
		sides = Mathf.Clamp (sides, 3, 100);
		heightSegments = Mathf.Clamp (heightSegments, 1, 100);
		// After clamping, slice becomes the removed fraction of the circle: 90 degrees gives 0.25.
		slice = Mathf.Clamp (slice, 0, 360);
		slice /= 360;
		// Clearing first lets arrays of a different size be assigned below without the old
		// triangles pointing past the new vertex count.
		mesh.Clear ();

        heightSegments = Mathf.Clamp(heightSegments, 1, 250);
        sides = Mathf.Clamp(sides, 3, 250);
        

		// Calculations
		int calcSides = (int)(sides * (1 - slice));
		// calcSides is the number of side segments kept and calcSlice is the kept arc in radians.
		// Example: sides 100 and slice 0.25 give 75 and 1.5π. Truncation leaves a fractional
		// remainder, which face mode folds into the last side and vertex mode spreads evenly.
		float calcSlice = (1 - slice) * 2 * Mathf.PI;
		if (calcSides == 0) {
			// Keeping at least one segment means a full 360-degree cut still yields a degenerate
			// one-segment ring with zero arc, not empty arrays.
			calcSides = 1; 
		}
		int vertCounter = 0;
		// Walls need six indices per quad per height segment, on both the outer and inner faces.
		// Caps need calcSides + 1 inner/outer vertex pairs on top and on bottom, and one quad per
		// kept side on each.
		int trisSideCount = calcSides * 6 * heightSegments * 2;
		int vertcapCount = (calcSides + 1) * 2 * 2;
		int trisCapCount = calcSides * 6 * 2;
		int sliceMapVertCount = 0;
		int sliceMapTrisCount = 0;
		// A cut ring gets two end faces of two triangles each, with eight vertices of their own.
		if (calcSides < sides) {
			sliceMapVertCount = 4 * 2;
			sliceMapTrisCount = 4 * 3;
		}
		// Check wich normals type we use
		if (normalsType == NormalsType.Face) {
			// Face mode gives every side its own start and end columns so facets share no normals:
			// 2 × (heightSegments + 1) vertices per side. Vertex mode shares calcSides + 1 columns
			// of heightSegments + 1. Both counts cover the outer and the inner wall.
			vertCounter = calcSides * (4 + (heightSegments - 1) * 2) * 2;
		} else {
			vertCounter = (calcSides + 1) * (heightSegments + 1) * 2;
		}

		// This only logs; the mesh is still built above this count.
		if (vertCounter + vertcapCount > 60000) {
			Debug.LogError ("Too much vertices!");
		}

		Vector3[] vertices = new Vector3[vertCounter + vertcapCount + sliceMapVertCount];
		Vector3[] normals = new Vector3[vertCounter + vertcapCount + sliceMapVertCount];
		Vector2[] uvs = new Vector2[vertCounter + vertcapCount + sliceMapVertCount];
		int[] triangles = new int[trisSideCount + trisCapCount + sliceMapTrisCount];

		Vector3 capCenter = Vector3.zero;
		// Outer-wall data fills the first half of the wall range and inner-wall data the second,
		// so indices i and i + vertHalfCount are the same spot at the two radii. Triangles are
		// split the same way by trisHalfCount.
		int vertHalfCount = vertCounter / 2;
		int trisHalfCount = trisSideCount / 2;
		Vector3 pivotPos = Vector3.zero;
		// The pivot shifts every vertex down: Botttom keeps y in 0..height, Center gives
		// -height/2..height/2, and Top gives -height..0.
		switch (pivotPosition) {
		case PivotPosition.Center:
			pivotPos = new Vector3 (0f, -height / 2, 0f); 
			break;
		case PivotPosition.Top:
			pivotPos = new Vector3 (0f, -height, 0f); 
			break;

		}
		//Build the walls
		if (normalsType == NormalsType.Face) {
			// Each side writes a start-edge and an end-edge vertex per height row. All of them get
			// the bisector of the two edge directions as one flat normal, and the inner copies get
			// the negated normal.
			int vertCount = 0;
			int triCount = 0;
			float hStep = height / heightSegments;
			for (int i = 0; i < calcSides; i++) {
				// Side starts step by a full 1/sides of the circle. The last side's end is pinned
				// to calcSlice so the wall stops exactly at the cut.
				float angleRad = ((float)i / sides) * Mathf.PI * 2;
				Vector3 startDir = new Vector3 (Mathf.Cos (angleRad), 0, Mathf.Sin (angleRad)).normalized;
				float angleRad2 = ((float)(i + 1) / sides) * Mathf.PI * 2;
				if (i + 1 == calcSides) {
					angleRad2 = calcSlice;
				}
				Vector3 endDir = new Vector3 (Mathf.Cos (angleRad2), 0, Mathf.Sin (angleRad2)).normalized;
				float currentHeight = 0.0f;
				int tri = vertCount;
				Vector3 normal = (startDir + endDir).normalized;
				for (int h = 0; h <= heightSegments; h++) {
					vertices [vertCount] = pivotPos + startDir * radius1 + new Vector3 (0, currentHeight, 0);
					vertices [vertCount + 1] = pivotPos + endDir * radius1 + new Vector3 (0, currentHeight, 0.0f);
					normals [vertCount] = normal;
					normals [vertCount + 1] = normal;
					// U runs 0..1 over the full circle, so a cut ring uses only part of the
					// texture width; V runs 0..1 up the wall.
					uvs [vertCount] = new Vector2 ((float)i / sides, (float)h / heightSegments);
					uvs [vertCount + 1] = new Vector2 ((float)(i + 1) / sides, (float)h / heightSegments);

					vertices [vertCount + vertHalfCount] = pivotPos + startDir * radius0 + new Vector3 (0, currentHeight, 0.0f);
					vertices [vertCount + vertHalfCount + 1] = pivotPos + endDir * radius0 + new Vector3 (0, currentHeight, 0.0f);
					normals [vertCount + vertHalfCount] = -normal;
					normals [vertCount + vertHalfCount + 1] = -normal;
					uvs [vertCount + vertHalfCount] = new Vector2 ((float)i / sides, (float)h / heightSegments);
					uvs [vertCount + vertHalfCount + 1] = new Vector2 ((float)(i + 1) / sides, (float)h / heightSegments);

					vertCount += 2;
					currentHeight += hStep;
				}

				// Each quad joins rows h and h + 1 of this side (tri, tri + 1 below and tri + 2,
				// tri + 3 above). The inner wall uses the reversed winding so it faces the other
				// way.
				for (int v = 0; v < heightSegments; v++) {
					triangles [triCount] = tri;
					triangles [triCount + 1] = tri + 2;
					triangles [triCount + 2] = tri + 1;
					triangles [triCount + 3] = tri + 2;
					triangles [triCount + 4] = tri + 3;
					triangles [triCount + 5] = tri + 1;

					triangles [triCount + trisHalfCount] = tri + vertHalfCount + 1;
					triangles [triCount + trisHalfCount + 1] = tri + vertHalfCount + 2;
					triangles [triCount + trisHalfCount + 2] = tri + vertHalfCount;
					triangles [triCount + trisHalfCount + 3] = tri + vertHalfCount + 1;
					triangles [triCount + trisHalfCount + 4] = tri + vertHalfCount + 3;
					triangles [triCount + trisHalfCount + 5] = tri + vertHalfCount + 2;

					triCount += 6;
					tri += 2;
				}
			}
		} else {
			int vertCount = 0;
			int triCount = 0;
			int tri = 0;
			float hStep = height / heightSegments;
			//Build verts and uvs
			for (int i = 0; i <= calcSides; i++) {
				// Columns are spread evenly over the kept arc, not by 1/sides as in face mode. The
				// last angle is set exactly to calcSlice so rounding cannot leave it short of the
				// cut.
				float angleRad = i * calcSlice / calcSides;
				if (i == calcSides) {
					angleRad = calcSlice;
				}
				Vector3 vert = new Vector3 (Mathf.Cos (angleRad), 0, Mathf.Sin (angleRad)).normalized;
				float currentHeight = 0.0f;
				for (int h = 0; h <= heightSegments; h++) {
					vertices [vertCount] = pivotPos + vert * radius1 + new Vector3 (0, currentHeight, 0);
					// The radial direction is the normal, shared by neighbouring quads, which
					// gives smooth shading.
					normals [vertCount] = vert;
					// Outer-wall V spans 0..0.333 from bottom to top and inner-wall V spans
					// 1..0.667, leaving the middle band for a radially mapped top cap.
					uvs [vertCount] = new Vector2 ((float)i / sides, ((float)h / heightSegments) * 0.333f);

                    vertices [vertCount + vertHalfCount] = pivotPos + vert * radius0 + new Vector3 (0, currentHeight, 0);
					normals [vertCount + vertHalfCount] = -vert;
                    uvs[vertCount + vertHalfCount] = new Vector2((float)i / sides, 1f - ((float)h / heightSegments) * 0.333f);
                    vertCount += 1;
					currentHeight += hStep;
				}
			}

			// Build triangles
			for (int i = 0; i < calcSides; i++) {
				// A column holds heightSegments + 1 vertices, and start is the first vertex of the
				// next column. The extra tri++ after the inner loop skips the top vertex,
				// which has no quad above it.
				int start = (i + 1) * (heightSegments + 1);
				for (int h = 0; h < heightSegments; h++) {
                        triangles[triCount] = tri;
                        triangles[triCount + 1] = tri + 1;
                        triangles[triCount + 2] = start;
                        triangles[triCount + 3] = start;
                        triangles[triCount + 4] = tri + 1;
                        triangles[triCount + 5] = start + 1;

                        // The inner-wall triangles are the same quad offset by vertHalfCount, with
                        // the winding reversed.
                        triangles[triCount + trisHalfCount] = start + vertHalfCount;
                        triangles[triCount + trisHalfCount+1] = tri + vertHalfCount + 1;
                        triangles[triCount + trisHalfCount+2] = tri + vertHalfCount;
                        triangles[triCount + trisHalfCount+3] = start + vertHalfCount + 1;
                        triangles[triCount + trisHalfCount+4] = tri + vertHalfCount+1;
                        triangles[triCount + trisHalfCount+5] = start + vertHalfCount;
                        triCount += 6;
                        tri++;
					start++; 
				}
				tri++;
			}
		}
		//Build caps
        int startIndex = vertCounter;
        // Cap vertices follow the walls. Each angle step adds an inner/outer pair, with top pairs
        // in the first half of the cap range and bottom pairs in the second.
        int startTris = trisSideCount;
        int capVert = startIndex;
        int vertcapHalfCount = vertcapCount / 2;
        int halfTrisCount = trisCapCount / 2;
        // ratio places the inner cap UVs in proportion inside the outer circle: radius0 3.9 and
        // radius1 4.3 give about 0.453, against 0.5 for the outer edge.
        float ratio = 0.5f * (radius0 / radius1);
        //Vertices and uvs only for the cilinder cap
        for (int i = 0; i <= calcSides; i++) {
                float angleRad = i * calcSlice / calcSides;
                if (i == calcSides) {
                    angleRad = calcSlice;
                }
                Vector3 vert = new Vector3(Mathf.Cos(angleRad), 0, Mathf.Sin(angleRad)).normalized;
                vertices[capVert] = pivotPos + vert * radius0 + new Vector3(0, height, 0);
                normals[capVert] = new Vector3(0, 1, 0);

                vertices[capVert + 1] = pivotPos + vert * radius1 + new Vector3(0, height, 0);
                normals[capVert + 1] = new Vector3(0, 1, 0);

                Vector2 uvDir = new Vector2(vert.x * 0.5f, vert.z * 0.5f);//Cap section uvs
                Vector2 uvDirR = new Vector2(vert.x * ratio, vert.z * ratio);
                Vector2 uvCenter = new Vector2(0.5f, 0.5f);
                float uvX = (float)i / sides;
                // Radial mapping uses the V bands: the top cap spans 0.666..0.333, matching the
                // top edges of the inner and outer walls, and the bottom cap spans 1..0, matching
                // their bottom edges. Otherwise caps are mapped flat around the UV centre (0.5,
                // 0.5).
                if (radialMapping)
                {
                    uvs[capVert] = new Vector2(uvX, 0.666f);
                    uvs[capVert + 1] = new Vector2(uvX, 0.333f);
                }
                else
                {
                    uvs[capVert] = uvCenter + uvDirR;
                    uvs[capVert + 1] = uvCenter + uvDir;
                }
                // The bottom pair sits at the pivot's base height and faces down.
                vertices[capVert + vertcapHalfCount] = pivotPos + vert * radius0 + new Vector3(0.0f, 0.0f, 0.0f);
                normals[capVert + vertcapHalfCount] = new Vector3(0, -1, 0);

                vertices[capVert + 1 + vertcapHalfCount] = pivotPos + vert * radius1+ new Vector3(0.0f, 0.0f, 0.0f);
                normals[capVert + 1 + vertcapHalfCount] = new Vector3(0, -1, 0);
                if (radialMapping)
                {
                    uvs[capVert + vertcapHalfCount] = new Vector2(uvX, 1);
                    uvs[capVert + 1 + vertcapHalfCount] = new Vector2(uvX, 0);
                }
                else
                {
                    uvs[capVert + vertcapHalfCount] = uvCenter + uvDirR;
                    uvs[capVert + 1 + vertcapHalfCount] = uvCenter + uvDir;
                }
                capVert += 2;
        }



        for (int i = 0; i < calcSides; i++) {
                // thisOffset is the next angle's inner vertex while startIndex walks the current
                // pair, so each step makes one quad between neighbouring pairs. Bottom triangles
                // use the reversed order so they face down.
                int thisOffset = vertCounter + (i+1) * 2;

                triangles[startTris] = thisOffset;
                triangles[startTris + 1] = startIndex + 1;
                triangles[startTris + 2] = startIndex;
                triangles[startTris + 3] = thisOffset + 1;
                triangles[startTris + 4] = startIndex + 1;
                triangles[startTris + 5] = thisOffset;

                int thisOffsetHalf = vertCounter + vertcapHalfCount + (i + 1) * 2;
                triangles[startTris + halfTrisCount] = startIndex+vertcapHalfCount;
                triangles[startTris + halfTrisCount + 1] = startIndex + 1+ vertcapHalfCount;
                triangles[startTris + halfTrisCount +2] = thisOffsetHalf;
                triangles[startTris + halfTrisCount + 3] = thisOffsetHalf;
                triangles[startTris + halfTrisCount + 4] = startIndex + 1 + vertcapHalfCount;
                triangles[startTris + halfTrisCount + 5] = thisOffsetHalf + 1;
                startTris += 6;
                startIndex += 2;
        }

		//Add triangles to connect uv maps
		if (calcSides < sides) {
            //Vertices and uvs for the slice mapping
            int startSliceMapTris = trisSideCount + trisCapCount;
			// The eight extra vertices copy the four corners of each cut end, so the end faces get
			// their own normals and UVs instead of the walls'.
			int startSliceMapVert = vertCounter + vertcapCount;
			// slice 1
			if (normalsType == NormalsType.Vertex) {
				// In vertex mode, column 0 holds the start end and column calcSides the far end;
				// within a column, offset heightSegments is the top row.
				vertices [startSliceMapVert] = vertices [0];
				vertices [startSliceMapVert + 1] = vertices [vertHalfCount];
				vertices [startSliceMapVert + 2] = vertices [heightSegments];
				vertices [startSliceMapVert + 3] = vertices [vertHalfCount + heightSegments];

				// slice 2
				vertices [startSliceMapVert + 4] = vertices [calcSides * (heightSegments + 1) + heightSegments];
				vertices [startSliceMapVert + 5] = vertices [calcSides * (heightSegments + 1) + vertHalfCount];
				vertices [startSliceMapVert + 6] = vertices [calcSides * (heightSegments + 1)];
				vertices [startSliceMapVert + 7] = vertices [calcSides * (heightSegments + 1) + vertHalfCount + heightSegments];
			} else {
				// slice 1
				vertices [startSliceMapVert] = vertices [0];
				// In face mode the rows hold start/end pairs, so the top of the start edge is at
				// heightSegments * 2. The far end uses the last side's end-edge vertices, hence
				// the + 1.
				vertices [startSliceMapVert + 1] = vertices [vertHalfCount];
				vertices [startSliceMapVert + 2] = vertices [heightSegments * 2];
				vertices [startSliceMapVert + 3] = vertices [vertHalfCount + heightSegments * 2];

				// slice 2
				vertices [startSliceMapVert + 4] = vertices [(calcSides - 1) * ((heightSegments + 1) * 2) + heightSegments * 2 + 1];
				vertices [startSliceMapVert + 5] = vertices [(calcSides - 1) * ((heightSegments + 1) * 2) + vertHalfCount + 1];
				vertices [startSliceMapVert + 6] = vertices [(calcSides - 1) * ((heightSegments + 1) * 2) + 1];
				vertices [startSliceMapVert + 7] = vertices [(calcSides - 1) * ((heightSegments + 1) * 2) + vertHalfCount + heightSegments * 2 + 1];
			}

            //Tris for uv visualization
			triangles [startSliceMapTris] = startSliceMapVert;
			// Each end face is two triangles over its four corners.
			triangles [startSliceMapTris + 1] = startSliceMapVert + 1;
			triangles [startSliceMapTris + 2] = startSliceMapVert + 2;
			triangles [startSliceMapTris + 3] = startSliceMapVert + 3;

			triangles [startSliceMapTris + 4] = startSliceMapVert + 2;
			triangles [startSliceMapTris + 5] = startSliceMapVert + 1;

			triangles [startSliceMapTris + 6] = startSliceMapVert + 4;
			triangles [startSliceMapTris + 7] = startSliceMapVert + 5;
			triangles [startSliceMapTris + 8] = startSliceMapVert + 6;
			triangles [startSliceMapTris + 9] = startSliceMapVert + 7;
			triangles [startSliceMapTris + 10] = startSliceMapVert + 5;
			triangles [startSliceMapTris + 11] = startSliceMapVert + 4;

			// Normals
			Vector3 nor1 = Vector3.Cross (vertices [startSliceMapVert + 1] - vertices [startSliceMapVert], vertices [startSliceMapVert + 2] - vertices [startSliceMapVert]);
			// Each end face gets one normal, the cross product of two of its edges.
			normals [startSliceMapVert] = nor1;
			normals [startSliceMapVert + 1] = nor1;
			normals [startSliceMapVert + 2] = nor1;
			normals [startSliceMapVert + 3] = nor1;

			Vector3 nor2 = Vector3.Cross (vertices [startSliceMapVert + 5] - vertices [startSliceMapVert + 4], vertices [startSliceMapVert + 6] - vertices [startSliceMapVert + 4]);
			normals [startSliceMapVert + 4] = nor2;
			normals [startSliceMapVert + 5] = nor2;
			normals [startSliceMapVert + 6] = nor2;
			normals [startSliceMapVert + 7] = nor2;

			// Uvs
			uvs [startSliceMapVert] = new Vector2 (1, 1);
			// Every end-face vertex samples the single texture corner (1, 1).
			uvs [startSliceMapVert + 1] = new Vector2 (1, 1);
			uvs [startSliceMapVert + 2] = new Vector2 (1, 1);
			uvs [startSliceMapVert + 3] = new Vector2 (1, 1);

			uvs [startSliceMapVert + 4] = new Vector2 (1, 1);
			uvs [startSliceMapVert + 5] = new Vector2 (1, 1);
			uvs [startSliceMapVert + 6] = new Vector2 (1, 1);
			uvs [startSliceMapVert + 7] = new Vector2 (1, 1);
		}

		// Vertices are assigned before triangles so the indices are checked against the new vertex
		// count. Bounds are then recomputed for the new shape.
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateBounds ();
	}

}

/*
 * Enemy sprite visual that can carry a boolean collision map, a row-major grid of Width by Height
 * cells used for hit tests, random explosion points and ground heights. AddParameter stores the
 * CollisionTexture name, and Initialize, which has to run afterwards, fetches the map only if the
 * collision map manager knows it. The methods convert between game-canvas points and map cells by
 * undoing or reapplying the animation's position, origin, scale and rotation. Without a map,
 * IntersectPoint accepts every point, GetCollisionPointY uses the bounding box bottom and
 * GetRandomPoint throws.
 */
using System;
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{
public class EnemyVis : SpriteAnimationVis
{
    #region variables
    SyveRa.Random m_random = new SyveRa.Random();
    bool m_hasCollisionMap;
    CollisionMapStruct m_collisionMap;
    string m_collisionTextureName;

    [Inject]
    public ICollisionMapManager m_collisionMapManager { private get; set; }

    #endregion
    #region methods

    public override void Initialize()
    {
        base.Initialize();
        // Without a CollisionTexture parameter the map lookup is skipped and m_hasCollisionMap
        // stays false.
        if (!string.IsNullOrEmpty(m_collisionTextureName))
        {
            m_hasCollisionMap = m_collisionMapManager.ExistsMap(m_collisionTextureName);
            if (m_hasCollisionMap)
            {
                m_collisionMap = m_collisionMapManager.GetCollisionMap(m_collisionTextureName);
            }
        }
    }

    /// <summary>
    /// Scratch corner buffers and box, reused by each call rather than allocated anew.
    /// </summary>
    Vector2[] m_sourcePoints = new Vector2[4];
    Vector2[] m_targetPoints = new Vector2[4];
    AABBox2D m_bbox = new AABBox2D();

    /// <summary>
    /// Converts the sprite's scaled screen rectangle into canvas units, as fractions of the game
    /// screen size, and shifts it by the origin. A rotated sprite gets the box around its four
    /// rotated corners. For example, a 100 by 50 pixel rectangle on a 1000 by 500 game screen has
    /// size (0.1, 0.1).
    /// </summary>
    public void GetAABBox(out Vector2 upperLeft, out Vector2 lowerRight)
    {
        upperLeft = Vector2.Zero;
        lowerRight = Vector2.Zero;

        Vector2 origin = m_animation.OriginProp.Value;
        Rectangle rect = this.CalculateScaledRectangle();
        float scaleHeight = (float)rect.Height / m_systemInfo.GameScreenSize.Y;
        float scaleWidth = (float)rect.Width / m_systemInfo.GameScreenSize.X;
        Vector2 ul = m_systemInfo.ScreenToGameCanvas(new Vector2(rect.X, rect.Y));
        float xPos = ul.X - origin.X * scaleWidth;
        float yPos = ul.Y - origin.Y * scaleHeight;
        Vector2 originPos = new Vector2(xPos, yPos);
        Vector2 scale = new Vector2(scaleWidth, scaleHeight);
        Vector2 mid = originPos + 0.5f * scale;
        Vector2 lr = originPos + scale;

        float rotVal = m_animation.GetRotation();

        if (rotVal != 0)
        {
            // The corners go in this order: the origin corner, the one along X, the one along Y,
            // and the opposite corner.
            m_sourcePoints[0] = originPos;
            m_sourcePoints[1] = originPos;
            m_sourcePoints[1].X += scaleWidth;

            m_sourcePoints[2] = originPos;
            m_sourcePoints[2].Y += scaleHeight;

            m_sourcePoints[3] = lr;

            Matrix rotMat = Matrix.CreateFromAxisAngle(Vector3.UnitZ, m_animation.GetRotation());
            for (int i = 0; i < 4; i++)
            {
                // Corners rotate about ul, the rectangle's converted corner, not about originPos.
                m_targetPoints[i] = m_sourcePoints[i] - ul;
                m_targetPoints[i] = Vector2.Transform(m_targetPoints[i], rotMat);
                m_targetPoints[i] += ul;
            }

            // The extreme starting values make sure the first corner replaces both.
            upperLeft = new Vector2(float.MaxValue, float.MaxValue);
            lowerRight = new Vector2(float.MinValue, float.MinValue);
            for (int i = 0; i < 4; i++)
            {
                upperLeft.X = Math.Min(upperLeft.X, m_targetPoints[i].X);
                upperLeft.Y = Math.Min(upperLeft.Y, m_targetPoints[i].Y);

                lowerRight.X = Math.Max(lowerRight.X, m_targetPoints[i].X);
                lowerRight.Y = Math.Max(lowerRight.Y, m_targetPoints[i].Y);
            }

        }
        else
        {
            upperLeft = originPos;
            lowerRight = lr;
        }
    }

    /// <summary>
    /// Draws random cells until it finds one that is set in the map, so the map needs at least one
    /// set cell. It then maps that cell to canvas space, the reverse of how IntersectPoint maps a
    /// point into the map.
    /// </summary>
    public Vector2 GetRandomPoint()
    {
        if (!m_hasCollisionMap)
        {
            throw new Exception("EnemyVis: cannot create random point without collision map");
        }
        int index = 0;
        do
        {
            index = m_random.Next(0, m_collisionMap.Map.Length - 1);
        }
        while (m_collisionMap.Map[index] == false);
        // Row-major index: with Width 10, index 25 is row 2, column 5.
        int row = index / m_collisionMap.Width;
        int column = index - m_collisionMap.Width * row;
        Vector2 res = new Vector2((float)column, (float)row);
        m_bbox.Set(this.BBox);
        m_bbox.Scale(m_animation.GetScale());

        Vector2 collisionMapSize = new Vector2(m_collisionMap.Width, m_collisionMap.Height);
        Vector2 bboxSize = m_bbox.Size;
        // Cell coordinates are scaled to the bounding box; for example, column 5 of 10 with a box
        // width of 0.2 gives 0.1.
        res = res * bboxSize / collisionMapSize;

        // Here the origin is a fraction of the box, so (0.5, 0.5) shifts the point by half the box
        // size and centres it on the animation position.
        Vector2 origin = m_animation.OriginProp.Value * m_bbox.Size;
        res = res - origin;

        float screenRatio = m_systemInfo.GameScreenRatio();
        // Y is divided by the screen ratio before rotating and multiplied back afterwards, so the
        // rotation uses equal units on both axes.
        Vector2 screenFix = new Vector2(1, 1.0f / screenRatio);
        res = res * screenFix;

        Matrix rotMat = Matrix.CreateFromAxisAngle(Vector3.UnitZ, m_animation.GetRotation());
        res = Vector2.Transform(res, rotMat);
        res = res / screenFix;

        res = res + m_animation.GetPosition();
        return res;
    }

    /// <summary>
    /// Reverses GetRandomPoint: it removes the animation position, rotates by the negative rotation
    /// in ratio-corrected space, adds the origin offset and scales to map cells, then tests that
    /// cell.
    /// </summary>
    public bool IntersectPoint(Vector2 point)
    {
        if (!m_hasCollisionMap)
        {
            return true;
        }

        float screenRatio = m_systemInfo.GameScreenRatio();
        Vector2 screenFix = new Vector2(1, 1.0f / screenRatio);

        m_bbox.Set(this.BBox);
        m_bbox.Scale(m_animation.GetScale());

        Matrix mat = Matrix.CreateFromAxisAngle(Vector3.UnitZ, -m_animation.GetRotation());
        Vector2 animPos = m_animation.GetPosition();
        animPos *= screenFix;
        point *= screenFix;
        point -= animPos;
        point = Vector2.Transform(point, mat);
        point = point / screenFix;

        Vector2 origin = m_animation.OriginProp.Value * m_bbox.Size;
        point = point + origin;

        Vector2 collisionMapSize = new Vector2(m_collisionMap.Width, m_collisionMap.Height);
        Vector2 bboxSize = m_bbox.Size;
        point = point / bboxSize * collisionMapSize;
        // Adding 0.5 before truncation picks the nearest cell; for example, 3.6 becomes cell 4 and
        // 3.4 becomes cell 3.
        point = point + new Vector2(0.5f, 0.5f);

        // The index is only read after the bounds check below passes.
        int index = (int)point.Y * m_collisionMap.Width + (int)point.X;
        if (((int)point.Y >= m_collisionMap.Height)
                || ((int)point.X >= m_collisionMap.Width)
                || ((int)point.Y < 0)
                || ((int)point.X < 0))
        {
            return false;
        }
        bool res = m_collisionMap.Map[index];
        if (res)
        {
            return true;
        }
        return res;
    }

    /// <summary>
    /// Finds the canvas Y where a vertical line at playerXPosition meets the collision map. It
    /// builds a segment through the sprite's centre, unrotates it, walks it in half-cell steps from
    /// the lower end and returns the first set cell, rotated back. It returns 0 for a zero-sized
    /// rectangle and ul.Y if nothing is hit.
    /// </summary>
    public float GetCollisionPointY(float playerXPosition)
    {
        if (!m_hasCollisionMap)
        {
            return m_animation.GetTransformedBBox().MaxVector.Y;
        }
        Vector2 origin = m_animation.OriginProp.Value;
        Rectangle rect = this.CalculateScaledRectangle();

        if (rect.Height == 0 || rect.Width == 0)
        {
            return 0;
        }
        float scaleHeight = (float)rect.Height / m_systemInfo.GameScreenSize.Y;
        float scaleWidth = (float)rect.Width / m_systemInfo.GameScreenSize.X;
        Vector2 ul = m_systemInfo.ScreenToGameCanvas(new Vector2(rect.X, rect.Y));
        float xPos = ul.X - origin.X * scaleWidth;
        float yPos = ul.Y - origin.Y * scaleHeight;
        Vector2 originPos = new Vector2(xPos, yPos);
        Vector2 scale = new Vector2(scaleWidth, scaleHeight);
        Vector2 mid = originPos + 0.5f * scale;
        Vector2 lr = originPos + scale;

        // Canvas size of one map cell; for example, a scale width of 0.1 over 20 columns gives
        // 0.005.
        Vector2 segmentSize = new Vector2(scale.X / m_collisionMap.Width, scale.Y / m_collisionMap.Height);

        // Using the rectangle's diagonal as the half length keeps both segment ends outside the
        // sprite, whatever its rotation.
        float h = (ul - lr).Length() ;
        Vector2 abovePoint = new Vector2(playerXPosition, mid.Y + h );
        Vector2 belowPoint = new Vector2(playerXPosition, mid.Y - h );

        Matrix rotMat2 = Matrix.CreateFromAxisAngle(Vector3.UnitZ, -m_animation.GetRotation()); // rotation is reversed since we move from rotated space to unrotated
        abovePoint = abovePoint - (origin);
            abovePoint = Vector2.Transform(abovePoint, rotMat2);
        abovePoint = abovePoint + (origin);

        belowPoint = belowPoint - origin;
        belowPoint = Vector2.Transform(belowPoint, rotMat2);
        belowPoint = belowPoint + (origin);

        // Map-cell coordinates of the rectangle corner, subtracted below to turn segment points
        // into map indices.
        Vector2 upperPoint = ul / segmentSize;

        Vector2 segmentSize2 = scale / segmentSize;
        Vector2 belowPointInMapData = belowPoint / segmentSize;
        Vector2 abovePointInMapData = abovePoint / segmentSize;
        float dist = (abovePointInMapData - belowPointInMapData).Length();
        Vector2 distVector = (abovePointInMapData - belowPointInMapData);
        distVector.Normalize();
            float dist2 = (float)Math.Ceiling(dist);
        Vector2 startingPoint = upperPoint;
        // Half-cell steps along the segment, from the below end toward the above end.
        for (float t = 0; t < dist; t += 0.5f)
        {
            Vector2 pointInMapData = belowPointInMapData + distVector * t;
            Vector2 dataIndex = pointInMapData - startingPoint;
            bool collisionSegment = false;
            // The strict comparisons leave cells in row 0 and column 0 untested, as well as points
            // outside the map.
            if (dataIndex.X > 0 && dataIndex.X < m_collisionMap.Width && dataIndex.Y > 0 && dataIndex.Y < m_collisionMap.Height)
            {
                collisionSegment = m_collisionMap.Map[(int)dataIndex.X + (int)(dataIndex.Y) * m_collisionMap.Width];
            }
            if (collisionSegment)
            {
                // FOUND
                Vector2 pointWithSize = pointInMapData * segmentSize;
                // Rotates the hit back the forward way, about the same origin used to unrotate the
                // segment.
                Matrix rotMat1 = Matrix.CreateRotationZ(m_animation.GetRotation());
                Vector2 res = pointWithSize - origin;
                res = Vector2.Transform(res, rotMat1);
                res = res + origin;
                return res.Y;
            }
        }
        return ul.Y;

    }

    /// <summary>
    /// Unrotated variant that starts from the animation Y plus half the sprite height. It maps
    /// playerXPosition to the nearest map column across the sprite's width, scans that column from
    /// the bottom row up for the lowest set cell, and subtracts the part of the height below it.
    /// Without a map it returns the starting value.
    /// </summary>
    public float GetCollisionPointY_(float playerXPosition)
    {
        Rectangle rect = this.CalculateScaledRectangle();
        float height = (float)rect.Height / (float)m_systemInfo.GameScreenHeight;
        height = m_animation.GetPosition().Y + height / 2.0f;
        if(!m_hasCollisionMap)
        {
            return height;
        }
        // calc index array
        float width = rect.Width / m_systemInfo.GameScreenSize.X;
        float startX = m_animation.GetPosition().X - width * 0.5f;
        float t = (playerXPosition - startX) / width;
        // Positions to the left or right of the sprite are clamped to the edge columns.
        t = MathHelper.Clamp(t, 0.0f, 1.0f);
        int xId = (int)(((float)(m_collisionMap.Width - 1 )) * t + 0.5f);
        // If the column has no set cell, endYId stays 0 and the full height is subtracted.
        int endYId = 0;
        for (int yId = m_collisionMap.Height - 1; yId >= 0; yId--)
        {
            bool collisionExists = m_collisionMap.Map[xId + yId * m_collisionMap.Width];
            if (collisionExists)
            {
                endYId = yId;
                break;
            }
        }
        // For example, Height 20 and endYId 15 give a yRes of 0.25, so a quarter of the height is
        // taken off.
        float yRes = 1.0f - (float)endYId / (float)m_collisionMap.Height;
        float part = rect.Height * yRes / m_systemInfo.GameScreenSize.Y;
        height -= part;
        return height;
    }
    #endregion

    #region ownParameters

    /// <summary>
    /// Only the CollisionTexture name is kept here; every parameter still goes to the base class,
    /// and Initialize resolves the map.
    /// </summary>
    public override void AddParameter(InstanceParameter parameter)
    {
        switch (parameter.name)
        {
            case "CollisionTexture":
                m_collisionTextureName = (string)parameter.value;
                break;
            default:
                break;
        }
        base.AddParameter(parameter);
    }
    #endregion
}
}

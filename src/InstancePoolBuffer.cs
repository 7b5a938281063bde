/*
 * Generic object pool: subclasses supply CreateObject and may override InitializeObject and
 * UninitializeObject. GetNextInstance takes from the free stack, or else creates a new object or,
 * in fixed-capacity mode, recycles one already in use; FreeObject uninitializes an object, pushes
 * it onto the stack and nulls its slot in the in-use list. Freed slots stay in the list as nulls
 * and are refilled by later gets, so list positions stay stable.
 */
using System.Collections;
using System.Collections.Generic;

//! インスタンスを管理するバッファ
public abstract class InstancePoolBuffer<Type> where Type : class
{
    public const int DEFAULT_CAPACITY_SIZE = 16;

    //! 使用オブジェクト保存用
    protected List<Type> mUseingObjects;
    //! プールされているオブジェクト保存用
    protected Stack<Type> mObjectsPool;
    //! 生成ID
    protected int mId;
    //! 容量サイズ
    protected int mCapacity;
    //! 容量サイズ固定モード
    protected bool mIsFixedCapacitySize;
    //! 古いインデックスモード
    protected int mAgeaIndex;

    //! 使用中のオブジェクトリストを取得
    public List<Type> usingObjects
    {
        get { return this.mUseingObjects; }
    }

    //! オブジェクトプールを取得
    public Stack<Type> objectsPool
    {
        get { return this.mObjectsPool; }
    }

    //! コンストラクタ
    public InstancePoolBuffer(int capacity, bool isFixedCapacitySize)
    {
        this.mId = 0;
        // Only a fixed pool recycles in GetNextInstance, wrapping mAgeaIndex at mCapacity; the
        // default constructor's pool is not fixed and leaves mCapacity at 0.
        this.mAgeaIndex = 0;
        this.mCapacity = capacity;
        this.mObjectsPool = new Stack<Type>(capacity);
        this.mUseingObjects = new List<Type>(capacity);
        this.mIsFixedCapacitySize = isFixedCapacitySize;
    }

    //! コンストラクタ
    public InstancePoolBuffer()
    {
        this.mId = 0;
        this.mObjectsPool = new Stack<Type>(DEFAULT_CAPACITY_SIZE);
        this.mUseingObjects = new List<Type>(DEFAULT_CAPACITY_SIZE);
        this.mIsFixedCapacitySize = false;
    }

    //! インスタンス生成オーバーライド
    public abstract Type CreateObject(int id);

    //! バッファリングされているインスタンスをすべて解放
    public virtual void Dispose()
    {
        // Iterates a copy because FreeObject writes into the list during the loop; afterwards the
        // freed objects sit on the pool stack, which is not cleared.
        foreach (Type obj in this.mUseingObjects.ToArray())
        {
            this.FreeObject(obj);
        }
        this.mUseingObjects.Clear();
    }

    //! 新しいインスタンスを取得。使っていない分は割り当て。
    public virtual Type GetNextInstance()
    {
        Type obj = null;

        Stack<Type> pool = this.mObjectsPool;

        if (0 < pool.Count)
        {
            obj = pool.Pop();
        }
        else
        {
            // When the pool is empty, fixed mode recycles the oldest in-use object in slot order,
            // while the other mode creates a new object.
            if (!this.mIsFixedCapacitySize)
            {
                // Ids count up from 0 and are never reused, even after objects are freed.
                obj = this.CreateObject(this.mId++);
            }
            else
            {
                // With capacity 3, successive recycles take slots 0, 1 and 2, then wrap back to 0.
                // The object keeps its slot, so it is uninitialized and initialized again in place
                // rather than added to the list.
                obj = this.mUseingObjects[this.mAgeaIndex++];
                this.UninitializeObject(obj);
                this.InitializeObject(obj);
                if (this.mCapacity <= this.mAgeaIndex)
                {
                    this.mAgeaIndex = 0;
                }
                return obj;
            }
        }

        if (obj != null)
        {
            this.InitializeObject(obj);

            // 使用インスタンスに追加
            int index = this.mUseingObjects.IndexOf(null);
            if (index != -1)
            {
                this.mUseingObjects[index] = obj;
            }
            else
            {
                this.mUseingObjects.Add(obj);
            }
        }
        return obj;
    }

    //! インスタンスを返却。プール格納。
    public void FreeObject(Type obj)
    {
        if (obj != null)
        {
            // Objects not in the in-use list, including ones already freed, are ignored, so
            // freeing twice does not push a duplicate onto the pool.
            int index = this.mUseingObjects.IndexOf(obj);
            if (index != -1)
            {
                this.UninitializeObject(obj);
                this.mObjectsPool.Push(obj);
                this.mUseingObjects[index] = null;
            }
        }
    }

    //! 初期化オーバーライド
    public virtual Type InitializeObject(Type obj)
    {
        return obj;
    }

    //! 解放オーバーライド
    public virtual void UninitializeObject(Type obj)
    {
        // do nothing.
    }
}

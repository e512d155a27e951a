namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// Reads and writes one kind of entity.
    /// </summary>
    public interface IDataService<T>
    {
        T GetById(int id);
        void Add(T obj);
        void Update(T obj);
        void Delete(T obj);
    }
}

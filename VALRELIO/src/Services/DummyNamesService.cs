/*
 * Reads DummyName entities through one Entity Framework context, which the constructor creates and
 * which lives as long as the service. Reads copy the query results into a new
 * ObservableCollection. If the database query fails while the results are being enumerated, the
 * error is logged and the collection is returned with whatever was added so far, possibly empty.
 * Delete is the only supported write; GetById, Add and Update throw NotSupportedException.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Data.Entity;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Services;

using log4net;

namespace VALRELIO.Services
{
  public class DummyNamesService : IDummyNamesService<DummyName>
  {
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Entities returned by the read methods stay tracked by this same context, which is what lets
    /// Delete remove them.
    /// </summary>
    private readonly ValrelioContext context;
    public DummyNamesService()
    {
        context = new ValrelioContext();
    }

    public ObservableCollection<DummyName> GetAll()
    {
      Log.Debug("START");
      ObservableCollection<DummyName> retVal = new ObservableCollection<DummyName>();
      try
      {
          // The query runs only when it is enumerated here, so database errors surface inside the
          // try block.
          foreach (DummyName item in context.DummyNames)
          {
              retVal.Add(item);
          }
      }
      catch (Exception ex)
      {
          Log.Error("Error in GetAll of DummyNamesService", ex);
      }
      Log.Debug("END");
      return retVal;
    }

    ObservableCollection<DummyName> IDummyNamesService<DummyName>.GetAllByLanguage(Language language)
    {
        Log.Debug("START language:" + language);
        ObservableCollection<DummyName> dummies = new ObservableCollection<DummyName>();
        // The filter matches on language Name rather than on entity identity, so any Language
        // object with an equal Name selects the same rows.
        var query = from dn in context.DummyNames
                    where dn.Language.Name == language.Name
                    select dn;
        try
        {
            foreach (DummyName item in query)
            {
                dummies.Add(item);
            }
        }
        catch (Exception ex)
        {
            Log.Error("Error in GetAllByLanguage of DummyNamesService", ex);
        }
        Log.Debug("END");
        return dummies;
    }

    DummyName IDataService<DummyName>.GetById(int id)
    {
      throw new NotSupportedException();
    }

    void IDataService<DummyName>.Add(DummyName obj)
    {
        throw new NotSupportedException();
    }

    void IDataService<DummyName>.Update(DummyName obj)
    {
        throw new NotSupportedException();
    }

    void IDataService<DummyName>.Delete(DummyName obj)
    {
        Log.Debug("START obj:" + obj);
        // Delete has no try block, so a failure in Remove or SaveChanges propagates to the caller.
        context.DummyNames.Remove(obj);
        // SaveChanges commits immediately, together with any other pending changes tracked by this
        // context.
        context.SaveChanges();
        Log.Debug("END");
    }
  }
}

using lorvaVex.Facade.UI.Web.SS.Framework.Excel;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Generic;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
  /// <summary>
  /// Holds one ServerDbContext and one spreadsheet reader per instance. Dispose the instance once
  /// its queries have been enumerated.
  /// </summary>
  public class BoxConditions_Framework : IDisposable
  {
    private readonly ServerDbContext _context;

    private readonly GenericExcelDataReader _excelData;

    public BoxConditions_Framework()
    {
      _context = new ServerDbContext();

      _excelData = new GenericExcelDataReader();
    }

    #region Carga automatica de configuraciones de caja

    /// <summary>
    /// Cargar el archivo que contine las configuraciones de caja desde Excel
    /// </summary>
    /// <param name="postedFileBase">Archivo Excel seleccionado</param>
    /// <returns></returns>
    public async Task<JsonResponse> BulkLoadAsync(HttpPostedFileBase postedFileBase)
    {
      // Declared before the try so the catch block can still pass it to DeleteFile when SaveFile
      // throws before a path is assigned.
      string fullFilePath = string.Empty;

      try
      {
        //Guarda el archivo enviado en el serivdor
        fullFilePath = _excelData.SaveFile(postedFileBase);
        if (string.IsNullOrEmpty(fullFilePath))
          return new JsonResponse { Success = false, Message = "Error al procesar el archivo." };


        //Obtenemos los datos del Excel y los convertimos a una lista del modelo de las configuraciones de cajas
        var dataTable = _excelData.ExcelToDataTable(fullFilePath);
        // Each sheet row becomes one entity, and the columns Nombre, Descripcion and Activo must
        // exist or the row indexer throws into the catch below. A blank Activo cell defaults to
        // enabled.
        List<BoxConditions> manufacturers = dataTable.Select(dataRow => new BoxConditions
        {
          Name = Convert.ToString(dataRow["Nombre"]),
          Description = Convert.ToString(dataRow["Descripcion"]),
          Enable = Convert.ToBoolean(dataRow["Activo"] is DBNull ? true : dataRow["Activo"])
        }).ToList();

        // An empty sheet writes nothing, and the uploaded copy is still removed.
        if (manufacturers.Count <= 0 || manufacturers == null)
        {
          _excelData.DeleteFile(fullFilePath);
          return new JsonResponse { Success = false, Message = "El archivo no contiene información." };
        }

        //Guardamos todos los datos obtenidos del archivo
        _context.BoxConditions.AddRange(manufacturers);
        // All rows go in one SaveChangesAsync call, so if one row fails, none of them are stored.
        await _context.SaveChangesAsync();

        // The saved copy is deleted on every exit path: empty, success and exception.
        _excelData.DeleteFile(fullFilePath);
        return new JsonResponse { Success = true, Message = "Carga completada correctamente." };
      }
      catch (Exception ex)
      {
        _excelData.DeleteFile(fullFilePath);
        // The error is returned in the response instead of being rethrown, so callers must check
        // Success.
        return new JsonResponse { Success = false, Exception = ex, Message = ex.Message };
      }
    }

    #endregion Carga automatica de configuraciones de caja

    /// <summary>
    /// Consulta las configuraciones de las cajas para el datatable
    /// </summary>
    /// <returns></returns>
    public async Task<IEnumerable<Basic_DataTable>> GetListBoxConditionsDataTable()
    {
      // This only builds the query. It runs when enumerated, which must happen before this
      // instance is disposed.
      return await Task.Run(() => _context.BoxConditions.Select(boxConditions => new Basic_DataTable()
      {
        Id = boxConditions.Id,
        Name = boxConditions.Name,
        Description = boxConditions.Description,
        Register = boxConditions.SystemFields.CreationDate,
        LastUpdate = boxConditions.SystemFields.ModificationDate,
        Enable = boxConditions.Enable
      }));
    }

    /// <summary>
    /// Consulta las configuraciones de Cajas
    /// </summary>
    /// <returns></returns>
    public async Task<IQueryable<BoxConditions>> GetList()
    {
      return await Task.Run(() => _context.BoxConditions.Select(boxConditions => boxConditions));
    }

    /// <summary>
    /// Guarda el dato de la configuración de la caja
    /// </summary>
    /// <param name="box"></param>
    /// <returns></returns>
    public async Task Create(BoxConditions box)
    {
      _context.BoxConditions.Add(box);
      await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Obtiene los datos de la configuración de cajera
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public async Task<BoxConditions> Details(int id)
    {
      return await _context.BoxConditions.Where(boxConditions => boxConditions.Id == id).FirstOrDefaultAsync();
    }

    /// <summary>
    /// Actualiza los datos de la configuración de cajera
    /// </summary>
    /// <param name="box"></param>
    /// <returns></returns>
    public async Task Edit(BoxConditions box)
    {
      // Every column is written from the passed object, so fields left unset overwrite the stored
      // values.
      _context.Entry(box).State = System.Data.Entity.EntityState.Modified;
      await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Eliminar el dato de la configuración seleccionada
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public async Task Delete(int id)
    {
      // The id must exist, because Details returns null for an unknown id.
      var box = await Details(id);
      _context.BoxConditions.Remove(box);
      await _context.SaveChangesAsync();
    }

    #region Dispose

    private bool dispose = false;

    /// <summary>
    /// Called with true from Dispose() and with false from the finalizer. The false case leaves the
    /// context alone, since it may already have been finalized.
    /// </summary>
    protected virtual void Dispose(bool disposed)
    {
      if (!dispose)
      {
        if (disposed)
        {
          _context.Dispose();
        }
      }
      dispose = true;
    }

    public void Dispose()
    {
      Dispose(true);
      // Once disposed, the finalizer has no work left.
      GC.SuppressFinalize(this);
    }

    ~BoxConditions_Framework()
    {
      Dispose(false);
    }

    #endregion Dispose
  }
}

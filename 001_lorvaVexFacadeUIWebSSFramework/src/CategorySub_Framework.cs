using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using lorvaVex.Facade.UI.Web.SS.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
  /// <summary>
  /// Data access for subcategories. One context per instance.
  /// </summary>
  public class CategorySub_Framework : IDisposable
  {
    private readonly ServerDbContext _context;

    public CategorySub_Framework()
    {
      _context = new ServerDbContext();
    }

    /// <summary>
    /// Consulta lass categorias para el datatable
    /// </summary>
    /// <returns></returns>
    public async Task<IQueryable<Basic_DataTable>> GetListCategoryesDataTable()
    {
      // Deferred query that runs only when enumerated, so the caller must enumerate it before
      // disposing this instance.
      return await Task.Run(() => _context.CategorySub.Select(category => new Basic_DataTable()
      {
        Id = category.Id,
        Name = category.Name.ToString(),
        Description = category.Description,
        Register = category.SystemFields.CreationDate,
        LastUpdate = category.SystemFields.ModificationDate,
        Enable = category.Enable
      }));
    }

    /// <summary>
    /// Lista las subcategorias activas
    /// </summary>
    /// <returns></returns>
    public async Task<IQueryable<Models.Models.CategorySub>> ListCategory()
    {
      // Only enabled subcategories are returned, and the query is still deferred.
      return await Task.Run(() => _context.CategorySub.Where(category => category.Enable == true));
    }

    /// <summary>
    /// Lista el detalle de las categorias y subcategorias
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public List<CategorySub_ViewModel> Detailsfilter(int id)
    {
      // Runs immediately and synchronously. It keeps the enabled subcategories of parent category
      // id and returns an empty list when none match.
      return _context.CategorySub.Where(subCategory => subCategory.Category.Id == id).Where(subCategory => subCategory.Enable == true).Select(subCategory => (new CategorySub_ViewModel() { CategorySub_Id = subCategory.Id, Name = subCategory.Name })).ToList();
    }

    /// <summary>
    /// Consulta las subcategorías
    /// </summary>
    /// <returns></returns>
    public async Task<IQueryable<Models.Models.CategorySub>> GetList()
    {
      return await Task.Run(() => _context.CategorySub.Select(category => category));
    }

    /// <summary>
    /// Guarda el dato de la subcategoría
    /// </summary>
    /// <param name="category"></param>
    /// <returns></returns>
    public async Task Create(Models.Models.CategorySub category)
    {
      _context.CategorySub.Add(category);
      await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Obtiene los datos de la subcategoría
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public async Task<Models.Models.CategorySub> Details(int id)
    {
      return await _context.CategorySub.Where(category => category.Id == id).FirstOrDefaultAsync();
    }

    /// <summary>
    /// Actualiza los datos de la subcategoria
    /// </summary>
    /// <param name="category"></param>
    /// <returns></returns>
    public async Task Edit(Models.Models.CategorySub category)
    {
      // All columns are overwritten from the passed object, including fields the caller left
      // unset.
      _context.Entry(category).State = System.Data.Entity.EntityState.Modified;
      await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Eliminar el dato de la subcategoría seleccionada
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public async Task Delete(int id)
    {
      // The id must exist, because Details returns null for an unknown id.
      var category = await Details(id);
      _context.CategorySub.Remove(category);
      await _context.SaveChangesAsync();
    }

    #region Dispose

    private bool dispose = false;

    /// <summary>
    /// Same pattern as the other classes: the context is released only on an explicit Dispose,
    /// never from the finalizer.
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
      GC.SuppressFinalize(this);
    }

    ~CategorySub_Framework()
    {
      Dispose(false);
    }

    #endregion Dispose
  }
}

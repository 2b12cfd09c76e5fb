// The edit modal: when the account changes, asks whether the category's posted expenses move to it too.
(async function () {
    var id = $('#editCategoryId').val();
    var category = (await gl.api('GET', '/expense-categories')).find(function (c) { return c.id === id; });
    var accounts = await gl.fillAccounts('#editCategoryAccount', category.accountId);
    $('#editCategoryName').val(category.name);
    $('#editCategoryAccount').on('change', function () {
        var accountId = $('#editCategoryAccount').val();
        var account = accounts.find(function (a) { return a.id === accountId; });
        $('#editCategoryAccountWarning').toggleClass('d-none', !account || account.type === 5);
        $('#editRepostChoice').toggleClass('d-none', !category.accountId || !accountId || accountId === category.accountId);
    });
    $('#btnEditCategorySave').on('click', function () {
        var input = {
            name: $('#editCategoryName').val(), accountId: $('#editCategoryAccount').val() || null, isActive: category.isActive,
            repostExisting: $('#editRepostExisting').is(':checked') && !$('#editRepostChoice').hasClass('d-none')
        };
        gl.save('PUT', '/expense-categories/' + id, input, '#expenseCategoryEditModal', '#editCategoryName-error');
    });
})();

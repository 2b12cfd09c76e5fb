// The create modal: a name and the expense account; warns when the account is not an expense account.
(function () {
    var accounts = [];
    gl.fillAccounts('#createCategoryAccount').then(function (items) { accounts = items; });
    $('#createCategoryAccount').on('change', function () {
        var account = accounts.find(function (a) { return a.id === $('#createCategoryAccount').val(); });
        $('#createCategoryAccountWarning').toggleClass('d-none', !account || account.type === 5);
    });
    $('#btnCreateCategorySave').on('click', function () {
        var input = { name: $('#createCategoryName').val(), accountId: $('#createCategoryAccount').val() || null, isActive: true };
        gl.save('POST', '/expense-categories', input, '#expenseCategoryCreateModal', '#createCategoryName-error');
    });
})();

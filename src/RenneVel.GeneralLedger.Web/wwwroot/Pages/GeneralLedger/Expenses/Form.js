// Create and edit an expense; saving posts its journal, and an edit posts the correction.
$(async function () {
    var $form = $('#expenseForm');
    var id = $form.data('expense-id');
    var expense = id ? await gl.api('GET', '/expenses/' + id) : { date: new Date().toISOString(), branchId: $('#BranchId').val() || null };
    var $categories = $('#CategoryId').append('<option value=""></option>');
    (await gl.api('GET', '/expense-categories')).filter(function (c) { return c.isActive || c.id === expense.categoryId; })
        .forEach(function (c) { $categories.append($('<option>').val(c.id).text(c.name)); });
    await gl.fillAccounts('#PayingAccountId', expense.payingAccountId);
    $('#Date').val(gl.date(expense.date));
    $categories.val(expense.categoryId);
    $('#Amount').val(expense.amount);
    $('#Note').val(expense.note);
    $form.on('submit', function (e) {
        e.preventDefault();
        var input = {
            date: $('#Date').val() || undefined, categoryId: $categories.val() || null, amount: Number($('#Amount').val()) || 0,
            payingAccountId: $('#PayingAccountId').val() || null, note: $('#Note').val(), branchId: $('#BranchId').val() || expense.branchId
        };
        gl.run(id ? gl.api('PUT', '/expenses/' + id, input) : gl.api('POST', '/expenses', input), function () {
            location.href = '/GeneralLedger/Expenses';
        });
    });
});
